/*
 * Carries the outcome of creating an application database: a result code, a message, and on
 * success the new schema name and its password.
 */
using nsEnums;

namespace nsWebServices 
{
  public class AppDatabasesCreationResultSet
  {
    public AppDatabasesCreationResultSet()
    {
      this.Result = AppDatabasesCreationResult.Unknown;
      this.Message = string.Empty;
    }

    /// <summary>
    /// Leaves Message null, unlike the parameterless constructor, which sets Unknown and an empty
    /// message.
    /// </summary>
    public AppDatabasesCreationResultSet(AppDatabasesCreationResult result)
    {
      this.Result = result;
    }

    public AppDatabasesCreationResultSet(AppDatabasesCreationResult result, string message)
    {
      this.Result = result;
      this.Message = message;
    }

		public AppDatabasesCreationResultSet(AppDatabasesCreationResult result, string message, string schema, string password)
		{
			this.Result = result;
			this.Message = message;
			this.Schema = schema;
			this.Password = password;
		}

		public AppDatabasesCreationResult Result
    { 
      get; set;
    }

    public string Message
    {
      get; set;
    }

		public string Schema
		{
			get; set;
		}

		public string Password
		{
			get; set;
		}
  }
}
