/*
 * Plain data holder with three independently settable string properties and no behavior.
 */
namespace nsMainGUI
{
    public class OpenForm
    {
        public string FormCaption { get; set; }
        public string FormName { get; set; }
        public string DllName { get; set; }
    }
}
