namespace _StartApp.Properties
{
   /// <summary>
   /// The resources of the start program (Properties/Resources.resx).
   /// </summary>
   internal static class Resources
   {
      private static readonly global::System.Resources.ResourceManager resourceMan = new global::System.Resources.ResourceManager("_StartApp.Properties.Resources", typeof(Resources).Assembly);

      /// <summary>
      /// Version and author of the program; the first line is "version=&lt;version&gt;".
      /// </summary>
      internal static string SetVersionAndAuthor => resourceMan.GetString("SetVersionAndAuthor");
   }
}
