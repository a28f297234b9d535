/*
 * Builds a list of AppAccessRight objects, one for each row that AppData.GetAccessRights returns
 * for a meta element; the parameterless constructor gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using nsCommon;
using nsInterfaces;

namespace nsAppObjects {
	public class AppAccessRights : List<AppAccessRight>
	{
		public AppAccessRights() :
			base()
		{ }

		public AppAccessRights(IMetaElement element) :
			this()
		{
			try
			{
				if ((object)element == null)
				{
					throw new Exception("Element nemá nastavenú žiadnu hodnotu");
				}

				foreach (DataRow row in AppData.GetAccessRights(element).Rows)
				{
					Add(new AppAccessRight(row));
				}
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri inicializácii triedy AppAccessRights" + "\n\n" + e.Message);
			}
		}

	}
}
