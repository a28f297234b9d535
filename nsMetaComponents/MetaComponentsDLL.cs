namespace nsMetaComponents
{
    /// <summary>
    /// Calling the empty method forces this assembly to load.
    /// </summary>
    public class MetaComponentsDLL
    {
        /// <summary>
        /// Metod zabezpecuje nahranie dll s meta-komponentami.
        /// </summary>
        public static void LoadDLL()
        {
        }

    }

}
