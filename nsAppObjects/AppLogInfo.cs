/*
 * Holds the window, and optionally the element, that an operation belongs to. The two-argument
 * constructor marks the element as absent with id -1 and an empty name; the four-argument one
 * chains to it and then overwrites both values.
 */
namespace nsAppObjects
{
    public class AppLogInfo
    {
        #region Constructors

        public AppLogInfo(int windowId, string windowName)
        {
            WindowId = windowId;
            WindowName = windowName;
            ElementId = -1;
            ElementName = string.Empty;
        }

        public AppLogInfo(int windowId, string windowName, int elementId, string elementName) : this(windowId, windowName)
        { 
            ElementId = elementId;
            ElementName = elementName;
        }

        #endregion Constructors

        #region Properties

        public int WindowId { get; set; }

        public string WindowName { get; set; }

        public int ElementId { get; set; }

        public string ElementName { get; set; }

        #endregion Properties
    }
}
