using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using nsEnums;

namespace nsInterfaces
{
   public interface IControlWithLabel<TControl> : IControlWithLabel where TControl : Control { }
   // optional: new TControl Control { get; }   (ControlWithLabel<TControl> has "TControl Control { get; private set; }")
}
