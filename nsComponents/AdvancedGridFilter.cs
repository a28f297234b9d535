/*
 * A named filter expression, and a plain list type that groups such filters. Neither class checks
 * or parses the expression text.
 */
using System.Collections.Generic;


namespace nsComponents
{
    public class AdvancedGridFilters : System.Collections.Generic.List<AdvancedGridFilter>
    {
        public AdvancedGridFilters()
            : base()
        {
        }
    }

    public class AdvancedGridFilter
    {
        public AdvancedGridFilter(string filterName, string filterExpression)
        {
            Name = filterName;
            Expression = filterExpression;
        }

        public string Name { get; set; }
        public string Expression { get; set; }
    }
}
