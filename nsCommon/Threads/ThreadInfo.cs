/*
 * Carries a thread's group name and an arbitrary caller object from the start of a background
 * method to the ThreadStarting, ThreadStarted and ThreadFinishing handlers, and to the per-group
 * count update.
 */
namespace nsCommon.Threads
{   
    public class ThreadInfo
    {   
        /// <summary>
        /// Group used when no name is given, both by the constructors without a name and by the
        /// MultiThreading overloads without one.
        /// </summary>
        private static string _defaultThreadGroup = "DEFAULT_THREAD_GROUP";

        public ThreadInfo()
        {
            ThreadGroupName = DefaultThreadGroup;
            PassThisObjectToThreadStartingAndFinishingHandler = null;
        }

        public ThreadInfo(string threadGroupName)
        {
            ThreadGroupName = threadGroupName;
            PassThisObjectToThreadStartingAndFinishingHandler = null;
        }

        public ThreadInfo(object passThisObjectToThreadStartingAndFinishingHandler)
        {
            ThreadGroupName = DefaultThreadGroup;
            PassThisObjectToThreadStartingAndFinishingHandler = passThisObjectToThreadStartingAndFinishingHandler;
        }

        public ThreadInfo(string threadGroupName, object passThisObjectToThreadStartingAndFinishingHandler)
        {
            ThreadGroupName = threadGroupName;
            PassThisObjectToThreadStartingAndFinishingHandler = passThisObjectToThreadStartingAndFinishingHandler;
        }

        public string                ThreadGroupName                              {get; set;}
        /// <summary>
        /// MultiThreading only passes this along inside the ThreadInfo to its event handlers; it is
        /// null unless given to a constructor.
        /// </summary>
        public object                PassThisObjectToThreadStartingAndFinishingHandler      {get; set;}
        public static string         DefaultThreadGroup                           {
																					  get{ return _defaultThreadGroup; }
																				  }
    }
}
