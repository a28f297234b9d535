/*
 * Extension methods for WinForms controls. They walk up the Parent chain to test for or find an
 * ancestor of a given type, follow ActiveControl down through nested containers to reach the
 * focused control, and turn window redrawing off and back on. BeginUpdate and EndUpdate send the
 * same message code 0x0B through the control's native window, with wParam 0 and then 1, so they
 * are meant to be used as a pair. Each lookup wraps any failure in a new Exception that keeps only
 * the inner Message.
 */
using System;
using System.Windows.Forms;

using nsInterfaces;
using nsCommon;
using nsConstants;
using nsEnums;

namespace nsComponents
{
  public static class ControlExtensions
  {
    /// <summary>
    /// Checks only the ancestors, never the control itself, and recurses one level per call. For
    /// example, for a button in a panel on a form, IsPlacedOn&lt;Form&gt; tests the panel and then
    /// the form, and returns true. Because each recursive level has its own catch, an inner failure
    /// gets the prefix once per level.
    /// </summary>
    public static bool IsPlacedOn<ParentType>(this Control control)
    {
      try
      {
        if (control.Parent == null)
        {
          return false;
        }
        else
        {
          if (control.Parent is ParentType)
          {
            return true;
          }
          else
          {
            return control.Parent.IsPlacedOn<ParentType>();
          }
        }
      }
      catch (Exception Error)
      {
        throw new Exception("Chyba pri zisťovaní, či je zadaný GUI-element umiestnený na elemente určeného typu" + '\n' + '\n' + Error.Message);
      }
    }

    /// <summary>
    /// Returns the nearest ancestor of the given type. If the top of the chain is reached without a
    /// match, Parent is null and `null as ParentType` yields null.
    /// </summary>
    public static ParentType Parent<ParentType>(this Control control) where ParentType : class
    {
      try
      {
        if (control.Parent == null || control.Parent is ParentType)
        {
          return control.Parent as ParentType;
        }
        else
        {
          return control.Parent.Parent<ParentType>();
        }
      }
      catch (Exception Error)
      {
        throw new Exception("Chyba pri hľadaní rodiča určeného typu" + '\n' + '\n' + Error.Message);
      }
    }

    /// <summary>
    /// Unlike Parent&lt;T&gt;, this tests the control itself first and only then searches its
    /// ancestors.
    /// </summary>
    public static ItselfOrParentType ItselfOrParent<ItselfOrParentType>(this Control control) where ItselfOrParentType : class
    {
      try
      {
        return (control is ItselfOrParentType) ? control as ItselfOrParentType : control.Parent<ItselfOrParentType>();
      }
      catch (Exception Error)
      {
        throw new Exception("Chyba pri hľadaní rodiča určeného typu" + '\n' + '\n' + Error.Message);
      }
    }

    /// <summary>
    /// Funkcia sa pokúsi nájsť focusovaný GUI element pre daný GUI element
    /// </summary>
    /// <param name="control">daný GUI-element</param>
    /// <returns>focusovaný GUI element pre daný GUI element</returns>
    public static Control GetFocusedControl(this Control control)
    {
      try
      {
        IContainerControl containerControl;
        // The loop continues while the current control is an IContainerControl. If a container has
        // a null ActiveControl, the next cast fails, the loop stops, and the method returns null.
        for (containerControl = control as IContainerControl; containerControl != null; containerControl = control as IContainerControl)
        {
          control = containerControl.ActiveControl;
        }

        return control;
      }
      catch (Exception Error)
      {
        throw new Exception("Chyba pri hľadaní focusovaného GUI elementu" + '\n' + '\n' + Error.Message);
      }
    }

    public static void BeginUpdate(this Control control)
    {
      Message message = Message.Create(control.Handle, 0x0B, IntPtr.Zero, IntPtr.Zero);
      NativeWindow.FromHandle(control.Handle).DefWndProc(ref message);
    }

    public static void EndUpdate(this Control control)
    {
      IntPtr wparam = new IntPtr(1);
      Message message = Message.Create(control.Handle, 0x0B, wparam, IntPtr.Zero);
      NativeWindow.FromHandle(control.Handle).DefWndProc(ref message);
      // Invalidate and Refresh force a repaint of whatever changed while drawing was off.
      control.Invalidate();
      control.Refresh();
    }
  }
}
