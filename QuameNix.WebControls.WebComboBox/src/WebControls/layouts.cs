using System;
using System.ComponentModel;

namespace QuameNix.WebControls
{
	internal class DefinedCssLayouts
	{
		// here you write the name of the templates which you want to use

		public static String[] LayoutList =	{
				"null",
				"0",
				"1",
				"2",
				"3",
				"4",
				"5",
				"5-norad",
				"6",
				"7",
				"8",
				"9",
				"10",
				"10-norad",
			};
    
     }
    /// <summary>
    /// A source of values for the --Layout-- property.
    /// </summary>
    public class LayoutListConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
        {
            // Exclusive: the property grid offers a drop-down and rejects values that are not in
            // LayoutList.
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
        {
           return new TypeConverter.StandardValuesCollection(DefinedCssLayouts.LayoutList);            
        }
    }
}
