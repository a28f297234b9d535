/*
 * Checks that LSON scripts bind to control events and run their actions. Four controls on a
 * minimal IForm window are exposed to the scripts by element ids 1 to 4 through a lookup delegate.
 * Each test first initializes a script, then changes a control so that its event fires, then
 * inspects the target controls. Scripts are written with single quotes and converted to JSON
 * before initialization. The tests cover conditions, value conversion, function calls, joins and
 * evaluation, and the refusal of bad scripts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using nsExceptions;
using nsInterfaces;
using nsLSON;
using Xunit;

namespace MetaApp.Tests
{
   /// <summary>
   /// A window's LSON script reacts to its elements' events: the condition is evaluated and the action
   /// executed on the target elements, found by element id as FormBasicMeta does.
   /// </summary>
   public class LsonTests
   {
      /// <summary>
      /// Gives the controls a parent Form that also implements IForm, with a scale factor of 1 and
      /// points and sizes returned unchanged.
      /// </summary>
      private class LsonForm : Form, IForm
      {
         public SizeF CurrentScaleFactor => new SizeF(1, 1);
         public Point GetScaledPoint(Point point) => point;
         public Size GetScaledSize(Size size) => size;
         public void Init(object[] initParameters) { }
         public bool IsClosed => false;
         public bool IsClosing => false;
         public bool RecordDeleted { get; set; }
         public int RecordId => 0;
      }

      private readonly CheckBox _check1 = new CheckBox();
      private readonly TextBox _text2 = new TextBox();
      private readonly TextBox _text3 = new TextBox();
      private readonly CheckBox _check4 = new CheckBox();
      private readonly Dictionary<int, object> _elements;

      public LsonTests()
      {
         TestMainWindow.Start();
         LsonForm form = new LsonForm();
         form.Controls.AddRange(new Control[] { _check1, _text2, _text3, _check4 });
         // These keys are the element ids the scripts use. The lookup indexes this dictionary, so
         // a script naming any other id throws KeyNotFoundException.
         _elements = new Dictionary<int, object> { { 1, _check1 }, { 2, _text2 }, { 3, _text3 }, { 4, _check4 } };
      }

      private void Init(string script)
      {
         // Single quotes become double quotes so that scripts need no escaping in C#. A script may
         // be one object or an array of objects.
         LSON.InitLsonScript(script.Replace('\'', '"'), id => _elements[id]);
      }

      [Fact]
      public void PropertyIsAssignedOnlyWhenTheConditionHolds()
      {
         // The condition reads element 1's Checked, and the action copies element 3's Text into
         // element 2.
         Init("{'Element': 1, 'Event': 'CheckedChanged', 'Condition': {'Element': 1, 'Property': 'Checked'}," +
              " 'Action': {'Element': 2, 'Property': 'Text', 'Value': {'Element': 3, 'Property': 'Text'}}}");
         _text3.Text = "from 3";

         _check1.Checked = true;
         Assert.Equal("from 3", _text2.Text);

         // Text is cleared first, so the check below shows that unchecking, with the condition
         // false, wrote nothing.
         _text2.Text = "";
         _check1.Checked = false;
         Assert.Equal("", _text2.Text);
      }

      [Fact]
      public void ValueIsConvertedToThePropertyTypeAndDefaultValueReplacesNull()
      {
         // The string Const "true" must be converted to bool for Checked. The Tag of element 3 is
         // null, so its DefaultValue "none" is written to Text.
         Init("[{'Element': 2, 'Event': 'TextChanged', 'Action': [{'Element': 4, 'Property': 'Checked', 'Value': {'Const': 'true'}}," +
              "                                                  {'Element': 3, 'Property': 'Text', 'Value': {'Element': 3, 'Property': 'Tag', 'DefaultValue': 'none'}}]}]");

         _text2.Text = "x";

         Assert.True(_check4.Checked);
         Assert.Equal("none", _text3.Text);
      }

      [Fact]
      public void FunctionsOfElementsAndOfTheApiAreCalledWithNamedParameters()
      {
         // Named parameters are matched by name, not position. str1 is listed before str0, yet
         // Concat("x", "abc") gives "xabc". The first action has already appended "abc" when the
         // second reads element 2. The \\\\ in C# becomes one backslash in the API path.
         Init("{'Element': 1, 'Event': 'CheckedChanged', 'Action': [" +
              "  {'Element': 2, 'Function': 'AppendText', 'Value': [{'ParamName': 'text', 'Value': 'abc'}]}," +
              "  {'Element': 3, 'Property': 'Text', 'Value': {'Api': '$frm\\\\mscorlib.dll@System.String', 'Function': 'Concat'," +
              "     'Value': [{'ParamName': 'str1', 'Value': {'Element': 2, 'Property': 'Text'}}, {'ParamName': 'str0', 'Value': 'x'}]}}]}");

         _check1.Checked = true;

         Assert.Equal("abc", _text2.Text);
         Assert.Equal("xabc", _text3.Text);
      }

      [Fact]
      public void JoinedConditionPartsAreEvaluatedWithAndOrNotAndBrackets()
      {
         // Join concatenates literal text with property values into one expression. Here it is (1
         // checked AND NOT 4 checked) OR false, and the action evaluates the joined text "21 * 2".
         Init("{'Element': 1, 'Event': 'CheckedChanged', 'Comment': 'set only when 1 is checked and 4 is not'," +
              " 'Condition': {'Join': ['(', {'Element': 1, 'Property': 'Checked'}, ' AND NOT ', {'Element': 4, 'Property': 'Checked'}, ') OR ', {'Const': false}]}," +
              " 'Action': {'Element': 2, 'Property': 'Text', 'Value': {'Eval': {'Join': [{'Element': 3, 'Property': 'Text'}, ' * 2']}}}}");
         _text3.Text = "21";

         // With element 4 checked, the condition is false and element 2 stays empty.
         _check4.Checked = true;
         _check1.Checked = true;
         Assert.Equal("", _text2.Text);

         // Unchecking element 1 fires the event again but fails the condition. Element 4 has no
         // handler, and checking element 1 then evaluates to true and writes 21 * 2 = 42.
         _check1.Checked = false;
         _check4.Checked = false;
         _check1.Checked = true;
         Assert.Equal("42", _text2.Text);
      }

      [Fact]
      public void ArrayConditionIsJoinedLikeJoin()
      {
         // An array condition is joined as a Join is: "3 > 5" is false and "7 > 5" is true.
         Init("{'Element': 1, 'Event': 'CheckedChanged', 'Condition': [{'Element': 3, 'Property': 'Text'}, ' > 5']," +
              " 'Action': {'Element': 2, 'Property': 'Text', 'Value': 'big'}}");

         _text3.Text = "3";
         _check1.Checked = true;
         Assert.Equal("", _text2.Text);

         _text3.Text = "7";
         // The event fires on unchecking as well, and the condition reads element 3's Text at that
         // moment, so the action now runs.
         _check1.Checked = false;
         Assert.Equal("big", _text2.Text);
      }

      [Fact]
      public void ScriptWithoutActionOrWithUnknownKeywordIsRefused()
      {
         // The first script lacks Action, and the second has the unknown key "Actoin". Both are
         // refused when the script is initialized.
         Assert.Throws<LsonException>(() => Init("{'Element': 1, 'Event': 'CheckedChanged'}"));
         Assert.Throws<LsonException>(() => Init("{'Element': 1, 'Event': 'CheckedChanged', 'Action': {}, 'Actoin': {}}"));
      }

      [Fact]
      public void FailingActionIsReportedAsLsonException()
      {
         // The unknown function name is accepted at initialization; the failure shows only when
         // the event runs the action.
         Init("{'Element': 1, 'Event': 'CheckedChanged', 'Action': {'Element': 2, 'Function': 'NoSuchFunction'}}");

         Assert.Throws<LsonException>(() => _check1.Checked = true);
      }
   }
}
