// Stand-in for DevExpress XtraCharts (Series and their data members, the XY diagram's axis
// settings, the custom-draw event arguments). Nothing is drawn: a report's XRChart writes its
// series' points as text lines (see XtraReports.Document.cs). Written from the callers in this
// repository; not DevExpress code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraCharts
{
    public enum DateTimeMeasurementUnit { Millisecond, Second, Minute, Hour, Day, Week, Month, Quarter, Year }

    public enum DateTimeFormat { ShortDate, LongDate, ShortTime, LongTime, General, MonthAndDay, MonthAndYear, QuarterAndYear, Custom }

    public enum FillMode { Empty, Solid, Gradient, Hatch }

    public class DateTimeOptions
    {
        public DateTimeFormat Format { get; set; } = DateTimeFormat.ShortDate;
    }

    public class AxisBase
    {
        public DateTimeMeasurementUnit DateTimeGridAlignment { get; set; } = DateTimeMeasurementUnit.Day;
        public DateTimeMeasurementUnit DateTimeMeasureUnit { get; set; } = DateTimeMeasurementUnit.Day;
        public DateTimeOptions DateTimeOptions { get; } = new DateTimeOptions();
    }

    public class Axis : AxisBase { }
    public class AxisX : Axis { }

    public class Diagram { }

    public class XYDiagram : Diagram
    {
        public AxisX AxisX { get; } = new AxisX();
    }

    public class ValueDataMemberCollection : List<string>
    {
        public void AddRange(string[] members) => base.AddRange(members ?? new string[0]);
    }

    /// <summary>A series: where its points come from (data source, argument and value members) and how points that share an argument are summed.</summary>
    public class Series : ICloneable
    {
        public string Name { get; set; } = "";
        public object DataSource { get; set; }
        public string ArgumentDataMember { get; set; } = "";
        public ValueDataMemberCollection ValueDataMembers { get; private set; } = new ValueDataMemberCollection();
        /// <summary>For example "SUM([Calc])"; SUM, COUNT, AVG, MIN and MAX are understood.</summary>
        public string SummaryFunction { get; set; } = "";

        public object Clone()
        {
            var copy = (Series)MemberwiseClone();
            copy.ValueDataMembers = new ValueDataMemberCollection();
            copy.ValueDataMembers.AddRange(ValueDataMembers.ToArray());
            return copy;
        }
    }

    public class SeriesCollection : CollectionBase
    {
        public Series this[int index] => (Series)List[index];
        public int Add(Series series) => List.Add(series);
    }

    public class SeriesPoint
    {
        public SeriesPoint(object argument, params double[] values) { Argument = argument; Values = values ?? new double[0]; }
        public object Argument { get; }
        public double[] Values { get; }
    }

    public class FillStyleBase
    {
        public FillMode FillMode { get; set; } = FillMode.Solid;
    }

    public class DrawOptions
    {
        public Color Color { get; set; } = Color.Empty;
    }

    public class BarDrawOptions : DrawOptions
    {
        public FillStyleBase FillStyle { get; } = new FillStyleBase();
    }

    public class AxisLabelItem
    {
        public AxisLabelItem(AxisBase axis, object axisValue, string text) { Axis = axis; AxisValue = axisValue; Text = text; }
        public AxisBase Axis { get; }
        public object AxisValue { get; }
        public string Text { get; set; }
    }

    public class CustomDrawAxisLabelEventArgs : EventArgs
    {
        public CustomDrawAxisLabelEventArgs(AxisLabelItem item) { Item = item; }
        public AxisLabelItem Item { get; }
    }

    public delegate void CustomDrawAxisLabelEventHandler(object sender, CustomDrawAxisLabelEventArgs e);

    public class CustomDrawSeriesPointEventArgs : EventArgs
    {
        public CustomDrawSeriesPointEventArgs(Series series, SeriesPoint point, DrawOptions options)
        {
            Series = series; SeriesPoint = point; SeriesDrawOptions = options;
        }
        public Series Series { get; }
        public SeriesPoint SeriesPoint { get; }
        public DrawOptions SeriesDrawOptions { get; }
    }

    public delegate void CustomDrawSeriesPointEventHandler(object sender, CustomDrawSeriesPointEventArgs e);
}

namespace DevExpress.XtraCharts.Native
{
    // The code only imports these namespaces; a type keeps each in the stand-in's metadata.
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraCharts.Designer
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraCharts.Printing
{
    internal static class NamespaceMarker { }
}
