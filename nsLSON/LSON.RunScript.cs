using System;
using Newtonsoft.Json.Linq;
using nsExceptions;
using nsComponents;
using System.Windows.Forms;

namespace nsLSON
{
	public static partial class LSON
	{
		/// <summary>
		/// Metóda na vyhodnotenie lsonScriptu.
		/// </summary>
		/// <param name="sourceElementControl">Control na ktorom mohlo dôjsť k udalosti.</param>
		/// <param name="lsonScript">Tu musí byť zadaný JObject. Ten obsahuje akcie (priradenie hodnoty do poľa, vykonanie funkcie controlu)
		/// ktoré budú vykonané v prípade že nastane udalosť v <paramref name="sourceElementControl">sourceElementControl</paramref>
		/// Túto udalosť je možné podmieniť vlastnosťou "Condition".
		/// Vlastnosť "Condition" nie je povinná, vtedy sa akcia vykoná vždy.</param>
		/// <param name="handlerGetElement">
		/// Metóda na získanie hodnoty elementov.
		///	Parameter je typu int a predstavuje ID daného elementu.
		/// </param>
		private static void RunLsonScript(object sourceElementControl, dynamic lsonScript, Func<int, object> handlerGetElement)
		{
			// Any failure below, including the validation throws, is caught and rethrown with the
			// script's event and element appended, so the message names where the script was
			// attached.
			try
			{
				if (handlerGetElement == null)
				{
					throw new LsonException("Nie je zadaná metóda na získavanie elementov zadaných v skripte");
				}


				// The form-closing check comes after validation, so a script without an action
				// throws even while the form is closing.
				if (lsonScript.Action == null)
				{
					throw new LsonException("LSON: Nie je zadaná akcia pre cieľové elementy");
				}

				//Make sure the form is not closing

				if (ParentFormIsClosingOrClosed(sourceElementControl))
					return;

				// The event is logged before the condition is evaluated, so it is recorded even
				// when the condition turns out false.
				LsonEventLog.EventsOccurred.Add(lsonScript.Event.Value);


				if (lsonScript.Condition != null)
				{

					string lsonScriptEvent = null;
					//Otestovanie JOIN tokenu
					if (GetTokenType(lsonScript.Condition) == JTokenType.Array || lsonScript.Condition is JArray)
					{
						// For an array condition, the join result is passed to the evaluation
						// below as an extra argument; otherwise that argument stays null.
						lsonScriptEvent = EvalLsonJoinArrayToken(lsonScript.Condition, handlerGetElement);
					}

					object result = EvalLsonToken(lsonScript.Condition, LsonTokenEvalType.GetValueAndEvaluate,
							handlerGetElement, lsonScriptEvent);

                    // The array check comes before the bool check so an array result gets the
                    // message pointing to Join.
                    if (result is Array)
                    {
                        throw new LsonException("LSON: Podmienka nemôže pozostávať z poľa hodnôt.\nRôzne časti jednej (hodnoty) podmienky môžu byť pospájané cez Join za použitia operátorov AND, OR, NOT a zátvoriek.");
                    }

                    if (!(result is bool))
                    {
                        throw new LsonException("LSON: Podmienka musí vrátiť hodnotu typu bool");
                    }

                    if (!(bool) result)
					{
						//Je false lsonScript neexekuvujeme
						return;
					}
				}

                // Runs only when there is no condition or the condition evaluated to true.
                EvalLsonToken(lsonScript.Action, LsonTokenEvalType.Execute, handlerGetElement);
			}
			catch (Exception e)
			{
				throw RethrownLsonException(e, "LSON: Chyba pri spúšťaní akcie priradenej k udalosti "
					+ (string)(lsonScript != null && lsonScript.Event != null ? lsonScript.Event.Value + " " : string.Empty)
					+ "elementu "
					+ (string)(lsonScript != null && lsonScript.Element != null ? lsonScript.Element.Value.ToString() : string.Empty));
			}
		}
	}
}
