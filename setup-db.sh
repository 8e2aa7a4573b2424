#!/usr/bin/env bash
# Sets up the local MariaDB that stands in for the MIDS ERP database server: installs and starts
# it, recreates mids_alveren from src/mids_alveren.sql, then loads each SQL file given.
set -e
if ! command -v mariadbd >/dev/null; then
    apt-get update
    apt-get install -y mariadb-server
fi
service mariadb start
mysql -e "DROP DATABASE IF EXISTS mids_alveren"
mysql < "$(dirname "$0")/src/mids_alveren.sql"
for file in "$@"; do
    mysql mids_alveren < "$file"
done
