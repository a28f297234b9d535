/*
 * Event data that wraps another event. It carries the sender and the arguments of the event that
 * triggered it, plus an AdvancedControlEventReason that says why it is raised. With the
 * parameterless constructor all three properties stay null or default.
 */
using System;
using nsEnums;

namespace nsComponents
{
    public class AdvancedControlEventArgs : EventArgs
    {
        public AdvancedControlEventArgs()
            : base()
        {
        }

        public AdvancedControlEventArgs(object originalSender, EventArgs originalEventArgs, AdvancedControlEventReason eventReason)
            : this()
        {
            OriginalSender = originalSender;
            OriginalEventArgs = originalEventArgs;
            EventReason = eventReason;
        }

        public object OriginalSender { get; set; }
        public EventArgs OriginalEventArgs { get; set; }
        public AdvancedControlEventReason EventReason { get; set; }
    }
}
