// Stand-in for Enterprise Library's data block (Microsoft.Practices.EnterpriseLibrary.Data), which no registry serves:
// only the members the page calls, over MySqlConnector. CreateDatabase's bool can't be read from its callers: it is taken and not used.
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// Makes a Database from a connection string named in Web.config
    /// </summary>
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string strName, bool blnUnused)
        {
            return new Database(ConfigurationManager.ConnectionStrings[strName].ConnectionString);
        }
    }

    /// <summary>
    /// A database reached through one connection string
    /// </summary>
    public class Database
    {
        private readonly string strConnection;

        public Database(string strConnectionString)
        {
            strConnection = strConnectionString;
        }

        /// <summary>
        /// Calls the stored procedure with the values bound in order to its parameters, and returns what it selects
        /// </summary>
        public DataSet ExecuteDataSet(string strProcedure, params object[] objValues)
        {
            using (MySqlConnection conDb = new MySqlConnection(strConnection))
            using (MySqlCommand cmdProcedure = new MySqlCommand(strProcedure, conDb))
            {
                cmdProcedure.CommandType = CommandType.StoredProcedure;
                conDb.Open();
                MySqlCommandBuilder.DeriveParameters(cmdProcedure);
                for (int i = 0; i < objValues.Length; i++)
                {
                    cmdProcedure.Parameters[i].Value = objValues[i];
                }
                DataSet dsResult = new DataSet();
                new MySqlDataAdapter(cmdProcedure).Fill(dsResult);
                return dsResult;
            }
        }
    }
}
