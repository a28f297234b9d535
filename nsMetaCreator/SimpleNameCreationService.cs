/*
 * Builds unique component names for the design surface by appending the smallest free number,
 * starting at 1, to the type name. Every name is accepted as valid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.Contracts;

namespace nsMetaCreator
{
	public class SimpleNameCreationService : INameCreationService
	{
		/// <summary>
		/// For example, with MetaButton1 and MetaButton2 already sited in the container, the checks
		/// reject those two and return MetaButton3.
		/// </summary>
		public string CreateName(IContainer container, Type dataType)
		{
			//su validne tyto meno?
			string classname = dataType.Name;
			ComponentCollection compCollection = container.Components;
			int i = 1;
			while(true)
			{
				string newName = classname + i.ToString();
				// The flag is true when the candidate name is already in use.
				bool bIsComponentNameValid = false;
        foreach(System.ComponentModel.Component comp in compCollection)
				{
					// Components without a site have no name and are skipped.
					if (comp.Site != null && comp.Site.Name == newName)
					{
						bIsComponentNameValid = true;
						break;
					} //if
				} //foreach
				
				if (!bIsComponentNameValid)
					return newName;
				
				i++;
			} //while
		} //CreateName
		
		public bool IsValidName(string name)
		{
			return true;
		} //IsValidName
		
		public void ValidateName(string name)
		{
		} //ValidateName
	} //SimpleNameCreationService
}
