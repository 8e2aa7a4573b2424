-- The MIDS ERP database as far as MIDSinterface reads it: only the tables and columns that its
-- queries name. Load as root with: mysql < src/mids_alveren.sql
CREATE DATABASE mids_alveren;
USE mids_alveren;

CREATE TABLE relations (
    id INT PRIMARY KEY,
    name VARCHAR(255)
);

CREATE TABLE projects (
    id INT PRIMARY KEY,
    number VARCHAR(20),
    name VARCHAR(255),
    customer_id INT
);

CREATE TABLE subprojecten (
    id INT PRIMARY KEY,
    project_id INT,
    naam VARCHAR(255)
);

CREATE TABLE subprojecten_subnumber (
    subproject_id INT,
    subnumber INT
);

CREATE TABLE subprojectsteps (
    id INT PRIMARY KEY,
    subproject_id INT,
    volgorde INT,
    beschrijving TEXT,
    s_in INT,
    s_out INT,
    s_fail INT,
    use_tested_fields INT
);

CREATE TABLE inventory (
    id INT PRIMARY KEY,
    nummer INT,
    beschrijving TEXT,
    row_color VARCHAR(20)
);

CREATE TABLE inventory_step_usage (
    inventory_id INT,
    step_id INT
);

CREATE TABLE inventory_step_planning (
    inventory_id INT,
    step_id INT
);

CREATE TABLE sensor_data (
    ip VARCHAR(45),
    temperature DOUBLE,
    humidity DOUBLE,
    timestamp DATETIME
);

-- The read-only account that MIDSinterface connects with.
CREATE USER IF NOT EXISTS 'mids_userquery'@'127.0.0.1' IDENTIFIED BY '<password>';
GRANT SELECT ON mids_alveren.* TO 'mids_userquery'@'127.0.0.1';
