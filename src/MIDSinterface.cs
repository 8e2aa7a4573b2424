/*
 * Reads project, subproject, step, inventory and sensor data from a MySQL database through
 * MySqlConnector, and turns it into Project and Chamber objects, string lists, a reading pair or a
 * row colour for display. Each method that runs a query opens its own connection from
 * GetConnection, runs one SQL text built by concatenation or string.Format, and closes the
 * connection in a finally block. Errors are caught and returned as "n/a", "Exception : ..." or
 * "ERROR : ..." text, 0 or white, and are not thrown. GetProject and GetINVProject write row ids
 * into static fields that the step-based chamber methods then read, so those methods call them
 * first and every caller shares these fields. Methods named with INV mirror the others but look up
 * numbers that start with 'I' instead of 'P'.
 */
using System;
using System.Collections.Generic;
using System.Data;

using MySqlConnector;
using Alveren.Feanor.Model;



namespace Alveren.Feanor.MIDSInterface
{
    /// <summary>
    /// Interface used for all communications to the MIDS ERP database and for special queries that would be
    /// to heavy to handle directly
    /// </summary>
    public static class MIDSinterface
    {
        /// <summary>
        /// Credentials and the database name are fixed at compile time and built into each
        /// connection string by GetConnection.
        /// </summary>
        const string UserID = "mids_userquery";
        const string Password = "<password>";
        const string Catalog = "mids_alveren";
        /// <summary>
        /// Read once, when the type is first used, from the MIDS_DB_SERVER environment variable,
        /// with a fixed host name used when it is unset; changing the variable later has no effect
        /// in a running process.
        /// </summary>
        static readonly string Server = Environment.GetEnvironmentVariable("MIDS_DB_SERVER") ?? "mids-db.example";
        /// <summary>
        /// Row ids from the most recent lookups, shared by all callers. GetProject and
        /// GetINVProject write the project, customer, subproject and step ids, the chamber methods
        /// write the chamber id, and the step-based chamber methods read _DB_step_id to pick their
        /// rows.
        /// </summary>
        private static int _DB_project_id = 0;
        private static int _DB_subproject_id = 0;
        private static int _DB_step_id = 0;
        private static int _DB_customer_id = 0;
        private static int _DB_chamber_id = 0;
        //TABLE NAMES
        private const string TProjects = "projects";
        private const string TSubprojects = "subprojecten";
        private const string TRelations = "relations";
        private const string TSubproject_SubprojectNumber = "subprojecten_subnumber";
        private const string TSubprojectsteps = "subprojectsteps";
        private const string TChambers = "inventory";
        private const string TStepInventory = "subproject_step_inventory_list";

        //FIELD NAMES
        private const string FProjectsName = "name";
        private const string FRelationsName = "relations.name";
        private const string FProjectsNumber = "number";
        private const string FProjectsCustomer_id = "customer_id";
        /// <summary>
        /// Subproject name column; GetProject also uses it as the reader column name, which matches
        /// because its query selects naam without an alias.
        /// </summary>
        private const string FSubProjectsName = "naam";
        private const string FSubProjectsProject_id = "project_id";
        private const string FSubproject_SubprojectnumberSubproject_id = "subproject_id";
        private const string FSubproject_SubprojectnumberSubnumber = "subnumber";
        /// <summary>
        /// Step description column, and also the name of the description column in the inventory
        /// table, which is why the chamber methods read their Description through this constant.
        /// </summary>
        private const string FSubprojectstepsName = "beschrijving";
        private const string FSubprojectstepsNumber = "volgorde";
        private const string FSubprojectStepID = "subprojectsteps.id";



        /// <summary>
        /// Obtains builder with all information taken fron the Database to view in GUI as feedback and confirmation
        /// that information has been corectly taken from the ERP
        /// </summary>
        public static Project GetProject(int project, int subproject, int step)
        {
            // The input numbers are copied in first so that the returned object carries them even
            // when every lookup fails.
            Project builder = new Project();
            builder.ProjectID = project;
            builder.SubProject = subproject;
            builder.Step = step;
            // Ids from an earlier call are cleared, so a subproject or step that is not found
            // leaves 0 and no later query reads the earlier one.
            _DB_subproject_id = _DB_step_id = 0;


            //get project number and customer
            MySqlConnection conn = null;
            // First query: the project row joined to its customer in relations. The number is
            // matched as text made of 'P' and at least six digits, so project 42 becomes
            // 'P000042', while 1234567 keeps all seven digits as 'P1234567'.
            try
            {
                string querystring;

                {
                    querystring = "SELECT projects.id as pid, projects.name as pname, relations.id as rid, relations.name as rname FROM projects join relations on relations.id = customer_id WHERE number=" +
                                               string.Format("'P{0:000000}'", builder.ProjectID);

                }


                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    // When more than one row matches, each pass overwrites the fields, so the last
                    // row read wins.
                    while (reader.Read())
                    {


                        // Names are stored with & encoded as "&amp;". Only that one entity is
                        // turned back.
                        builder.ProjectDescription = reader["pname"].ToString().Replace("&amp;", "&");
                        // Customer names can span several lines; they are joined with " | " so
                        // they fit on one display line.
                        builder.Customer = reader["rname"].ToString().Replace(Environment.NewLine, " | ");
                        // An id read as DBNull turns into an empty string, and int.Parse throws on
                        // it; the catch below then puts the error text into both descriptions.
                        _DB_project_id = int.Parse(reader["pid"].ToString());
                        _DB_customer_id = int.Parse(reader["rid"].ToString());
                    }
                }
                else
                {
                    builder.ProjectDescription = "n/a";
                    builder.Customer = "n/a";
                }
                reader.Close();

            }
            catch (Exception ex)
            {
                // Both fields show the message. _DB_project_id and _DB_customer_id keep their
                // values from an earlier call, because only the subproject and step ids were
                // cleared.
                builder.ProjectDescription = "Exception: " + ex.Message;
                builder.Customer = "Exception: " + ex.Message;
            }
            finally
            {
                // conn is still null if GetConnection threw before it was assigned, and then there
                // is nothing to close.
                if (conn != null)
                {
                    conn.Close();
                }
            }



            //find subproject id
            try
            {
                // Second query: the subproject id and name for the subnumber within the same 'P'
                // project number. The id found here is needed by the step query below, so this
                // block has to run before it.
                string querystring;
                { querystring = "SELECT naam, subprojecten.id as id FROM subprojecten JOIN projects ON projects.id=subprojecten.project_id JOIN subprojecten_subnumber ON " +
                                           "subprojecten.id=subprojecten_subnumber.subproject_id WHERE projects.number=" +
                                           string.Format("'P{0:000000}' ", builder.ProjectID) + "AND subprojecten_subnumber.subnumber=" + builder.SubProject.ToString();
                }



                // The same variable gets a new connection; the one from the project query was
                // already closed in its finally block.
                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    while (reader.Read())
                    {
                        builder.SubProjectDescription = reader[FSubProjectsName].ToString().Replace("&amp;", "&");
                        _DB_subproject_id = int.Parse(reader["id"].ToString());

                    }
                }
                else
                {
                    // No matching subnumber leaves _DB_subproject_id at the 0 set at the start of
                    // the method.
                    builder.SubProjectDescription = "n/a";
                }

                reader.Close();

            }
            catch (Exception ex)
            {
                // The prefix here is "Exception : " with a space, unlike "Exception: " for the
                // project fields, so callers testing for the prefix have to allow for both forms.
                builder.SubProjectDescription = "Exception : " + ex.Message;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }


            // find VII step id
            try
            {
                string querystring;
                {
                    // The step is picked by position, not by id: steps of the subproject are
                    // sorted by volgorde and the LIMIT offset is Step - 1. For step 3 the query
                    // ends "LIMIT 2,1" and returns the third step. Step 0 gives "LIMIT -1,1",
                    // which MySQL rejects, and the error goes to the catch. If no subproject was
                    // found, the id in the query is 0.
                    querystring = "SELECT id, beschrijving, s_in, s_out, s_fail, use_tested_fields FROM `subprojectsteps` WHERE subproject_id = "
                               + Convert.ToString(_DB_subproject_id) + " ORDER BY subprojectsteps.volgorde ASC LIMIT " + (builder.Step - 1).ToString() + ",1";
                }

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    while (reader.Read())
                    {
                        // This is the value that GetChamber and GetPlannedChamber read once this
                        // method returns.
                        _DB_step_id = int.Parse(reader["id"].ToString());
                        // Only "&amp;" is decoded, and the line breaks are then turned into spaces
                        // so the description fits on one line.
                        string SDescription = reader[FSubprojectstepsName].ToString().Replace("&amp;", "&");
                        SDescription = SDescription.Replace(Environment.NewLine, " ");
                        builder.StepDescription = SDescription;
                    }
                }
                else
                {
                    // A position past the last step returns no row, and _DB_step_id then stays 0.
                    builder.StepDescription = "n/a";
                }
                reader.Close();

            }
            catch (Exception ex)
            {
                builder.StepDescription = "Exception : " + ex.Message;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            // Each description field has been set on every path, to the data, "n/a" or the
            // exception text, so none of them is left null.
            return builder;
        }
        /// <summary>
        /// retrieves the latest temperature and humidity of the sensor
        /// </summary>
        public static (double, double) GetTemp()
        {
            // The defaults are returned when there is no row, when a column is NULL, or when the
            // query fails, so a result of (0.0, 0.0) cannot tell these cases apart from a real
            // reading.
            MySqlConnection conn = null;
            double temp = 0.0;
            double humidity = 0.0;

            try
            {
                // Only the newest row for one fixed sensor address is read, ordered by timestamp
                // descending.
                string querystring = "SELECT temperature, humidity FROM `sensor_data` WHERE ip='192.168.1.166' ORDER BY timestamp DESC LIMIT 1";

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring, conn);
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // reader.GetDouble(0) is temp, reader.GetDouble(1) is humidity
                        temp = reader.IsDBNull(0) ? 0.0 : reader.GetDouble(0);
                        humidity = reader.IsDBNull(1) ? 0.0 : reader.GetDouble(1);
                    }
                }
                else
                {
                    // A missing row or an error is only written to the console; the caller still
                    // gets the zero pair.
                    Console.WriteLine("Geen gegevens gevonden voor de opgegeven IP.");
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fout bij het ophalen van data: " + ex.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return (temp, humidity);
        }
        /// <summary>
        /// Builds custom Chamber type with the chamber information used in the given project step
        /// </summary>
        public static Chamber GetChamber(int project, int subproject, int step)
        {
            Chamber builder = new Chamber();
            // GetProject is called only so that it sets _DB_step_id, and the Project it returns is
            // thrown away. If the step is not found, the id is 0 and the query below looks for
            // step_id 0.
            GetProject(project, subproject, step);

            MySqlConnection conn = null;
            try
            {
                // Chambers come from inventory_step_usage, the record of inventory used in the
                // step, joined to inventory for the number and description.
                string querystring = "SELECT inventory.id as iid, nummer, beschrijving FROM inventory_step_usage JOIN inventory ON inventory.id = inventory_step_usage.inventory_id WHERE step_id ="
                               + Convert.ToString(_DB_step_id);

                conn = GetConnection();

                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    // If several inventory items are linked to the step, each one overwrites the
                    // builder, so only the last row read is returned.
                    while (reader.Read())
                    {
                        _DB_chamber_id = int.Parse(reader["iid"].ToString());
                        // The inventory number is parsed as an int; a value that is not numeric
                        // throws, and the catch sets MIDS to 0.
                        builder.MIDS = int.Parse(reader["nummer"].ToString());
                        // Line breaks in the description are joined with " | "; the other chamber
                        // methods keep the text as stored.
                        builder.Description = reader[FSubprojectstepsName].ToString().Replace(Environment.NewLine, " | ");

                    }
                }
                else
                {
                    // MIDS 0 marks "no chamber" both here and in the catch, so callers cannot tell
                    // a missing link from a failed query.
                    builder.MIDS = 0;
                    builder.Description = "n/a";
                }
                reader.Close();

            }
            catch (Exception ex)
            {
                builder.MIDS = 0;
                builder.Description = "Exception : " + ex.Message;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }


            return builder;
        }

        /// <summary>
        /// Looks a chamber up directly by its inventory number, without any project context. It
        /// sets _DB_chamber_id but neither reads nor changes the step id, so it does not depend on
        /// any earlier call.
        /// </summary>
        public static Chamber GetChamber(int MIDS)
        {
            Chamber builder = new Chamber();
            MySqlConnection conn = null;
            try
            {
                string querystring = "SELECT id, nummer, beschrijving  FROM `inventory` WHERE nummer = " + Convert.ToString(MIDS);

                conn = GetConnection();

                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    while (reader.Read())
                    {
                        _DB_chamber_id = int.Parse(reader["id"].ToString());
                        builder.MIDS = int.Parse(reader["nummer"].ToString());
                        // The description is returned as stored, with no line-break joining.
                        builder.Description = reader[FSubprojectstepsName].ToString();

                    }
                }
                else
                {
                    builder.MIDS = 0;
                    builder.Description = "n/a";
                }
                reader.Close();

            }
            catch (Exception ex)
            {
                builder.MIDS = 0;
                builder.Description = "Exception : " + ex.Message;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }


            return builder;
        }
        /// <summary>
        /// Builds custom Chamber type with the chamber that the database has planned for the given project step
        /// </summary>
        public static Chamber GetPlannedChamber(int project, int subproject, int step)
        {
            // Same flow as the step overload of GetChamber, but it reads the planned chamber from
            // inventory_step_planning instead of the used one; it depends on GetProject setting
            // _DB_step_id in the same way.
            Chamber builder = new Chamber();
            GetProject(project, subproject, step);

            MySqlConnection conn = null;
            try
            {
                string querystring = "SELECT inventory.id as iid, nummer, beschrijving FROM inventory_step_planning JOIN inventory ON inventory.id = inventory_step_planning.inventory_id WHERE step_id ="
                            + Convert.ToString(_DB_step_id);

                conn = GetConnection();

                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    while (reader.Read())
                    {

                        // As in GetChamber, with several planned items the last row read is the
                        // one kept.
                        _DB_chamber_id = int.Parse(reader["iid"].ToString());
                        builder.MIDS = int.Parse(reader["nummer"].ToString());
                        builder.Description = reader[FSubprojectstepsName].ToString();

                    }
                }
                else
                {
                    builder.MIDS = 0;
                    builder.Description = "n/a";
                }
                reader.Close();

            }
            catch (Exception ex)
            {
                builder.MIDS = 0;
                builder.Description = "Exception : " + ex.Message;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }

            return builder;

        }



        /// <summary>
        /// Builds the connection string and returns a connection object
        /// </summary>
        private static MySqlConnection GetConnection()
        {
            // Creating the connection object does not open it; each caller opens it and closes it
            // in its own finally block, so no connection is shared between calls.
            try
            {
                // Persist Security Info=False keeps the password out of the ConnectionString that
                // an open connection reports, and Connect Timeout=30 caps each connection attempt
                // at 30 seconds.
                string connectionString = $"DataSource={Server};Persist Security Info=False;Initial Catalog={Catalog};Connect Timeout=30;Username={UserID}; Password={Password};";

                var conn = new MySqlConnection
                {
                    ConnectionString = connectionString
                };
                return conn;
            }
            catch (Exception e)
            {
                throw (e);
            }

        }

        /// <summary>
        /// Counts the subprojects of a 'P' project that have a subnumber row, joining subprojecten
        /// to projects and to subprojecten_subnumber.
        /// </summary>
        public static long GetNumOfSubProjects(int ProjectNumber)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;

                // Placeholder {7:000000} pads the number to six digits, so project 42 matches
                // projects.number='P000042'. COUNT(naam) counts only rows whose name is not NULL.
                querystring = string.Format("SELECT COUNT({0}) FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} WHERE {2}.{6}='P{7:000000}'",
              FSubProjectsName,
              TSubprojects,
              TProjects, FSubProjectsProject_id,
              TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
              FProjectsNumber, ProjectNumber, FSubproject_SubprojectnumberSubnumber);

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                Console.WriteLine("query " + querystring);
                command.Connection = conn;
                conn.Open();
                // MySQL returns COUNT as a 64-bit integer, which is why the result is unboxed as
                // long; any failure returns 0, the same as an empty project.
                long result = (long)command.ExecuteScalar();
                Console.WriteLine("result " + result.ToString());
                return result;

            }
            catch
            {
                return 0;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Assumes subnumbers run 1, 2, 3 and so on up to the count. If a project has subnumbers 1,
        /// 2 and 5, the count is 3, so names are asked for 1, 2 and 3, and the third entry is
        /// "n/a". Each name costs its own query and connection.
        /// </summary>
        public static List<string> GetSubProjectList(int ProjectNumber)
        {
            List<string> Output = new List<string>();

            long NumOfSubProjects = GetNumOfSubProjects(ProjectNumber);
            for (int i = 1; i <= NumOfSubProjects; i++)
            {
                Output.Add(GetSubProjectName(ProjectNumber, i));
            }

            return (Output);
        }

        /// <summary>
        /// Counts the steps of one subproject, found by 'P' project number and subnumber. Steps are
        /// joined through subprojectsteps.subproject_id, and only steps with a non-NULL
        /// beschrijving are counted.
        /// </summary>
        public static long GetNumOfSteps(int ProjectNumber, int SubProjectNumber)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;

                // The subnumber is compared as a quoted string ('{9}'), and MySQL converts it for
                // the comparison.
                querystring = string.Format("SELECT COUNT({0}) FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} JOIN  {10}  ON {10}.{5}={1}.id WHERE {2}.{6}='P{7:000000}' AND {4}.{8}='{9}' ORDER BY {10}.{11} ASC ",
              FSubprojectstepsName,
              TSubprojects,
              TProjects, FSubProjectsProject_id,
              TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
              FProjectsNumber, ProjectNumber,
              FSubproject_SubprojectnumberSubnumber, SubProjectNumber,
              TSubprojectsteps, FSubprojectstepsNumber);

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();
                return ((long)command.ExecuteScalar());

            }
            catch
            {
                return 0;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }


        /// <summary>
        /// Steps are asked for by position 1 to the count. GetStepName turns each position into a
        /// LIMIT offset, which is the same way GetProject picks its step.
        /// </summary>
        public static List<string> GetStepList(int ProjectNumber, int SubProjectNumber)
        {
            List<string> Output = new List<string>();

            long NumOfSteps = GetNumOfSteps(ProjectNumber, SubProjectNumber);
            for (int i = 1; i <= NumOfSteps; i++)
            {
                Output.Add(GetStepName(ProjectNumber, SubProjectNumber, i));
            }

            return (Output);
        }
        /// <summary>
        /// Returns the name of the subproject with subnumber N in the 'P' project.
        /// </summary>
        public static string GetSubProjectName(int ProjectNumber, long N)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;

                querystring = string.Format("SELECT {0} FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} WHERE {2}.{6}='P{7:000000}' AND {4}.{8}='{9}'",
              FSubProjectsName,
              TSubprojects,
              TProjects, FSubProjectsProject_id,
              TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
              FProjectsNumber, ProjectNumber, FSubproject_SubprojectnumberSubnumber, N);

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();
                // ExecuteScalar returns null when no row matches, which gives "n/a". A NULL name
                // comes back as DBNull, and the cast then throws, so the result is "ERROR : ..."
                // instead.
                string name = (string)command.ExecuteScalar();
                if (name == null) return ("n/a");
                return (name);

            }
            catch (Exception e)
            {
                return ("ERROR : " + e.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Returns the description of the N-th step (counting from 1) in volgorde order. N = 1
        /// gives "LIMIT 0, 1", and N = 0 gives a negative offset, which ends in the "ERROR : "
        /// text.
        /// </summary>
        public static string GetStepName(int ProjectNumber, int SubProjectNumber, long N)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;
                {
                    querystring = string.Format("SELECT {0} FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} JOIN  {10}  ON {10}.{5}={1}.id WHERE {2}.{6}='P{7:000000}' AND {4}.{8}='{9}' ORDER BY {10}.{11} ASC  LIMIT {12}, 1 ",
                      FSubprojectstepsName,
                      TSubprojects,
                      TProjects, FSubProjectsProject_id,
                      TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
                      FProjectsNumber, ProjectNumber,
                      FSubproject_SubprojectnumberSubnumber, SubProjectNumber,
                      TSubprojectsteps, FSubprojectstepsNumber, N - 1);
                }
                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();
                // With "as string", both a missing row and a NULL description come back as null
                // and return "n/a".
                string name = command.ExecuteScalar() as string;
                if (name == null) return ("n/a");
                // Each tab, carriage return and line feed becomes " - " separately, so a Windows
                // line break "\r\n" turns into " -  - ".
                name = name.Replace("\t", " - ").Replace("\r", " - ").Replace("\n", " - ");
                return (name);

            }
            catch (Exception e)
            {
                return ("ERROR : " + e.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Same count as GetNumOfSubProjects, but for project numbers written as 'I' plus six
        /// digits.
        /// </summary>
        public static long GetINVNumOfSubProjects(int ProjectNumber)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;

                querystring = string.Format("SELECT COUNT({0}) FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} WHERE {2}.{6}='I{7:000000}'",
              FSubProjectsName,
              TSubprojects,
              TProjects, FSubProjectsProject_id,
              TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
              FProjectsNumber, ProjectNumber, FSubproject_SubprojectnumberSubnumber);

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                Console.WriteLine("query " + querystring);
                command.Connection = conn;
                conn.Open();
                long result = (long)command.ExecuteScalar();
                Console.WriteLine("result " + result.ToString());
                return result;

            }
            catch
            {
                return 0;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Same numbering rule as GetSubProjectList: subnumbers are assumed to run 1 to the count.
        /// </summary>
        public static List<string> GetINVSubProjectList(int ProjectNumber)
        {
            List<string> Output = new List<string>();

            long NumOfSubProjects = GetINVNumOfSubProjects(ProjectNumber);
            for (int i = 1; i <= NumOfSubProjects; i++)
            {
                Output.Add(GetINVSubProjectName(ProjectNumber, i));
            }

            return (Output);
        }
        /// <summary>
        /// Name of the subproject with subnumber N within an 'I' project; null and DBNull are
        /// handled as in GetSubProjectName.
        /// </summary>
        public static string GetINVSubProjectName(int ProjectNumber, long N)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;

                querystring = string.Format("SELECT {0} FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} WHERE {2}.{6}='I{7:000000}' AND {4}.{8}='{9}'",
              FSubProjectsName,
              TSubprojects,
              TProjects, FSubProjectsProject_id,
              TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
              FProjectsNumber, ProjectNumber, FSubproject_SubprojectnumberSubnumber, N);

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();
                string name = (string)command.ExecuteScalar();
                if (name == null) return ("n/a");
                return (name);

            }
            catch (Exception e)
            {
                return ("ERROR : " + e.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Step count for an 'I' project's subproject, built like GetNumOfSteps.
        /// </summary>
        public static long GetINVNumOfSteps(int ProjectNumber, int SubProjectNumber)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;

                querystring = string.Format("SELECT COUNT({0}) FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} JOIN  {10}  ON {10}.{5}={1}.id WHERE {2}.{6}='I{7:000000}' AND {4}.{8}='{9}' ORDER BY {10}.{11} ASC ",
              FSubprojectstepsName,
              TSubprojects,
              TProjects, FSubProjectsProject_id,
              TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
              FProjectsNumber, ProjectNumber,
              FSubproject_SubprojectnumberSubnumber, SubProjectNumber,
              TSubprojectsteps, FSubprojectstepsNumber);

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();
                return ((long)command.ExecuteScalar());

            }
            catch
            {
                return 0;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }


        /// <summary>
        /// Positions 1 to the count, each turned into a step name through GetINVStepName.
        /// </summary>
        public static List<string> GetINVStepList(int ProjectNumber, int SubProjectNumber)
        {
            List<string> Output = new List<string>();

            long NumOfSteps = GetINVNumOfSteps(ProjectNumber, SubProjectNumber);
            for (int i = 1; i <= NumOfSteps; i++)
            {
                Output.Add(GetINVStepName(ProjectNumber, SubProjectNumber, i));
            }

            return (Output);
        }
        /// <summary>
        /// N-th step by volgorde for an 'I' project, with the same offset rule and the same
        /// whitespace replacement as GetStepName.
        /// </summary>
        public static string GetINVStepName(int ProjectNumber, int SubProjectNumber, long N)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;
                {
                    querystring = string.Format("SELECT {0} FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} JOIN  {10}  ON {10}.{5}={1}.id WHERE {2}.{6}='I{7:000000}' AND {4}.{8}='{9}' ORDER BY {10}.{11} ASC  LIMIT {12}, 1 ",
                      FSubprojectstepsName,
                      TSubprojects,
                      TProjects, FSubProjectsProject_id,
                      TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
                      FProjectsNumber, ProjectNumber,
                      FSubproject_SubprojectnumberSubnumber, SubProjectNumber,
                      TSubprojectsteps, FSubprojectstepsNumber, N - 1);
                }
                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();
                string name = command.ExecuteScalar() as string;
                if (name == null) return ("n/a");
                name = name.Replace("\t", " - ").Replace("\r", " - ").Replace("\n", " - ");
                return (name);

            }
            catch (Exception e)
            {
                return ("ERROR : " + e.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Returns subprojecten.id, the table row id, for a 'P' project number and subnumber, so
        /// callers can match other rows against it.
        /// </summary>
        public static int SubProjectMIDSTableID(int ProjectNumber, int SubProjectNumber)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;

                querystring = string.Format("SELECT subprojecten.id FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} WHERE {2}.{6}='P{7:000000}' AND {4}.{8}='{9}'",
              FSubProjectsName,
              TSubprojects,
              TProjects, FSubProjectsProject_id,
              TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
              FProjectsNumber, ProjectNumber, FSubproject_SubprojectnumberSubnumber, SubProjectNumber);

                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();
                // The unboxing cast works only if the value is an int. No row gives null, and the
                // cast then throws, so a missing subproject, a value of another type and any
                // database error all return 0.
                return (int)command.ExecuteScalar();

            }
            catch
            {
                return 0;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Same lookup for an 'I' project number, with the same rule that 0 stands for not found or
        /// failed.
        /// </summary>
        public static int SubINVProjectMIDSTableID(int ProjectNumber, int SubProjectNumber)
        {
            MySqlConnection conn = null;
            try
            {
                string querystring;

                querystring = string.Format("SELECT subprojecten.id FROM {1} JOIN {2} ON {2}.id={1}.{3} JOIN {4} ON {1}.id={4}.{5} WHERE {2}.{6}='I{7:000000}' AND {4}.{8}='{9}'",
              FSubProjectsName,
              TSubprojects,
              TProjects, FSubProjectsProject_id,
              TSubproject_SubprojectNumber, FSubproject_SubprojectnumberSubproject_id,
              FProjectsNumber, ProjectNumber, FSubproject_SubprojectnumberSubnumber, SubProjectNumber);
                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                Console.WriteLine(querystring);
                command.Connection = conn;
                conn.Open();
                return (int)command.ExecuteScalar();

            }
            catch
            {
                return 0;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Despite the parameter name, the value is matched against inventory.nummer, the chamber's
        /// inventory number, not its row id.
        /// </summary>
        public static System.Drawing.Color RowColor(int ChamberID)
        {
            System.Drawing.Color RetColor = System.Drawing.Color.White;

            MySqlConnection conn = null;
            try
            {
                string querystring;

                querystring = string.Format("SELECT row_color FROM inventory WHERE nummer = {0}",
                                           ChamberID);

                conn = GetConnection();
                string result;
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();
                // Adding a space before the value turns a null result, when no row matches, into "
                // ", which trims to "" and falls to the default case. A NULL column comes back as
                // DBNull, the cast throws, and the catch returns white.
                result = string.Format(" {0}", (string)command.ExecuteScalar());
                // Lower-casing lets stored values such as "Blue" or "GREEN" match the cases below.
                result = result.Trim().ToLower();

                // Each known colour name maps to a fixed pale RGB value, or to the named Pink; any
                // other text gives white.
                switch (result)
                {
                    case ("blue"):
                        RetColor = System.Drawing.Color.FromArgb(191, 226, 248);
                        break;

                    case ("cyan"):
                        RetColor = System.Drawing.Color.FromArgb(196, 249, 235);
                        break;

                    case ("grey"):
                        RetColor = System.Drawing.Color.FromArgb(235, 243, 253);
                        break;

                    case ("green"):
                        RetColor = System.Drawing.Color.FromArgb(197, 249, 199);
                        break;

                    case ("orange"):
                        RetColor = System.Drawing.Color.FromArgb(249, 225, 196);
                        break;

                    case ("pink"):
                        RetColor = System.Drawing.Color.Pink;
                        break;

                    case ("purple"):
                        RetColor = System.Drawing.Color.FromArgb(208, 195, 249);
                        break;

                    case ("yellow"):
                        RetColor = System.Drawing.Color.FromArgb(249, 243, 195);
                        break;

                    default:
                        RetColor = System.Drawing.Color.White;
                        break;
                }
                return (RetColor);
            }
            catch
            {
                return (System.Drawing.Color.White);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Mirrors GetProject for 'I' numbers and resets the same shared ids. The differences:
        /// names keep "&amp;amp;", line breaks in names are joined with " | ", and values are
        /// written to the console.
        /// </summary>
        public static Project GetINVProject(int project, int subproject, int step)
        {
            Project builder = new Project();
            builder.ProjectID = project;
            builder.SubProject = subproject;
            builder.Step = step;
            // Ids from an earlier call are cleared, so a subproject or step that is not found
            // leaves 0 and no later query reads the earlier one.
            _DB_subproject_id = _DB_step_id = 0;


            //get project number and customer
            MySqlConnection conn = null;
            try
            {
                string querystring;

                {
                    // Project 7 is matched as number='I000007'; larger numbers keep all their
                    // digits.
                    querystring = "SELECT projects.id as pid, projects.name as pname,  relations.id as rid, relations.name as rname FROM projects join relations on relations.id = customer_id WHERE number=" +
                                           string.Format("'I{0:000000}'", builder.ProjectID);
                }
                Console.WriteLine(querystring);
                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    while (reader.Read())
                    {
                        Console.WriteLine(reader["pname"].ToString());
                        Console.WriteLine(reader["rname"].ToString());
                        // Unlike GetProject, "&amp;" is not decoded here. Only line breaks are
                        // joined with " | ".
                        builder.ProjectDescription = reader["pname"].ToString().Replace(Environment.NewLine, " | ");
                        builder.Customer = reader["rname"].ToString().Replace(Environment.NewLine, " | ");
                        _DB_project_id = int.Parse(reader["pid"].ToString());
                        _DB_customer_id = int.Parse(reader["rid"].ToString());
                    }
                }
                else
                {
                    builder.ProjectDescription = "n/a";
                    builder.Customer = "n/a";
                }
                reader.Close();

            }
            catch (Exception ex)
            {
                builder.ProjectDescription = "Exception: " + ex.Message;
                builder.Customer = "Exception: " + ex.Message;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }



            //find subproject id
            try
            {
                string querystring;
                { querystring = "SELECT naam, subprojecten.id as id FROM subprojecten JOIN projects ON projects.id=subprojecten.project_id JOIN subprojecten_subnumber ON " +
                                           "subprojecten.id=subprojecten_subnumber.subproject_id WHERE projects.number=" +
                                           string.Format("'I{0:000000}' ", builder.ProjectID) + "AND subprojecten_subnumber.subnumber=" + builder.SubProject.ToString();
                }



                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    while (reader.Read())
                    {
                        // Unlike GetProject, "&amp;" is not decoded here; only line breaks become
                        // " | ".
                        builder.SubProjectDescription = reader[FSubProjectsName].ToString().Replace(Environment.NewLine, " | ");
                        _DB_subproject_id = int.Parse(reader["id"].ToString());

                        Console.WriteLine(_DB_subproject_id);
                        Console.WriteLine(builder.Step);

                    }
                }
                else
                {
                    builder.SubProjectDescription = "n/a";
                }

                reader.Close();

            }
            catch (Exception ex)
            {
                builder.SubProjectDescription = "Exception : " + ex.Message;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }


            // find VII step id
            try
            {
                string querystring;
                {
                    // The step is picked by position in volgorde order with offset Step - 1,
                    // exactly as in GetProject, and it uses the subproject id found just above, or
                    // 0.
                    querystring = "SELECT id, beschrijving, s_in, s_out, s_fail, use_tested_fields FROM `subprojectsteps` WHERE subproject_id = "
                               + Convert.ToString(_DB_subproject_id) + " ORDER BY subprojectsteps.volgorde ASC LIMIT " + (builder.Step - 1).ToString() + ",1";
                }




                conn = GetConnection();
                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    while (reader.Read())
                    {
                        _DB_step_id = int.Parse(reader["id"].ToString());
                        Console.WriteLine(reader["beschrijving"].ToString());
                        Console.WriteLine(_DB_step_id);
                        string SDescription = reader[FSubprojectstepsName].ToString().Replace(Environment.NewLine, " | ");
                        SDescription = builder.StepDescription = SDescription.Replace(Environment.NewLine, " ");
                        // This last assignment replaces the one above it, so StepDescription keeps
                        // the column text unchanged, line breaks included.
                        builder.StepDescription = reader[FSubprojectstepsName].ToString();
                    }
                }
                else
                {
                    builder.StepDescription = "n/a";
                }
                reader.Close();

            }
            catch (Exception ex)
            {
                builder.StepDescription = "Exception : " + ex.Message;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return builder;
        }

        /// <summary>
        /// Calls GetINVProject only so that it sets _DB_step_id, then reads the planned chamber for
        /// that step; the Project it returns is not used.
        /// </summary>
        public static Chamber GetPlannedINVChamber(int project, int subproject, int step)
        {
            Chamber builder = new Chamber();
            GetINVProject(project, subproject, step);

            MySqlConnection conn = null;
            try
            {
                // If the step was not found, this prints 0, and the query below then looks for
                // step_id 0.
                Console.WriteLine(_DB_step_id);
                string querystring = "SELECT inventory.id as iid, nummer, beschrijving FROM inventory_step_planning JOIN inventory ON inventory.id = inventory_step_planning.inventory_id WHERE step_id = "
                               + Convert.ToString(_DB_step_id);
                Console.WriteLine(querystring);
                conn = GetConnection();

                MySqlCommand command = new MySqlCommand(querystring);
                command.Connection = conn;
                conn.Open();

                MySqlDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {

                    while (reader.Read())
                    {
                        Console.WriteLine(reader["iid"].ToString());
                        _DB_chamber_id = int.Parse(reader["iid"].ToString());
                        builder.MIDS = int.Parse(reader["nummer"].ToString());
                        builder.Description = reader[FSubprojectstepsName].ToString();
                        Console.WriteLine(builder.MIDS.ToString());
                        Console.WriteLine(builder.Description);

                    }
                }
                else
                {
                    builder.MIDS = 0;
                    builder.Description = "n/a";
                }
                reader.Close();
                // Returning from inside the try still runs the finally block, so the connection is
                // closed on this path and on the catch path.
                return builder;
            }
            catch (Exception ex)
            {
                // Any failure, including a non-numeric nummer, sets MIDS to 0 and puts the message
                // in Description.
                builder.MIDS = 0;
                builder.Description = "Exception : " + ex.Message;
                return builder;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }
    }
}
