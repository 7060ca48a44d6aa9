// Stand-in for DevExpress.XtraReports.UI: not a renderer. It keeps the control tree that a layout
// file and the library build, and writes it to standard output as plain text where the real
// engine would preview or print it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public class XRControl
    {
        public XRControl() { Controls = new XRControlCollection(this); }

        public string Name { get; set; }
        public string Text { get; set; } = "";
        public object Tag { get; set; } = "";
        public int Width { get; set; }
        public int Height { get; set; }
        public BorderSide Borders { get; set; }
        public Color BorderColor { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public XRControl Parent { get; internal set; }
        public XRControlCollection Controls { get; }
        public List<XRBinding> DataBindings { get; } = new List<XRBinding>();

        /// <summary>Looks at direct children only.</summary>
        public XRControl FindControl(string name, bool ignoreCase)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return Controls.FirstOrDefault(c => string.Equals(c.Name, name, comparison));
        }

        // Layout element: its name is the control's class, its attributes set properties
        // ("Summary.Func" reaches into Summary), its child elements are child controls.
        internal static XRControl Load(XElement element)
        {
            var control = (XRControl)Activator.CreateInstance(Type.GetType(typeof(XRControl).Namespace + "." + element.Name.LocalName, true));
            foreach (XAttribute attribute in element.Attributes())
                SetProperty(control, attribute.Name.LocalName, attribute.Value);
            foreach (XElement child in element.Elements())
                control.Controls.Add(Load(child));
            return control;
        }

        private static void SetProperty(object target, string path, string value)
        {
            string[] parts = path.Split('.');
            for (int i = 0; i < parts.Length - 1; i++)
                target = target.GetType().GetProperty(parts[i]).GetValue(target);
            var property = target.GetType().GetProperty(parts[parts.Length - 1]);
            property.SetValue(target, property.PropertyType == typeof(object) ? value
                : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value));
        }

        internal void Write(StringBuilder text, int depth)
        {
            text.Append(' ', depth * 2).Append(GetType().Name).Append(' ').Append(Name).Append(" \"").Append(Text).Append('"');
            foreach (XRBinding binding in DataBindings)
                text.Append(' ').Append(binding.PropertyName).Append("<-").Append(binding.DataMember)
                    .Append(binding.FormatString == null ? "" : " " + binding.FormatString);
            var cell = this as XRTableCell;
            if (cell != null && cell.Summary.Running != SummaryRunning.None)
                text.Append(" summary ").Append(cell.Summary.Func).Append(" per ").Append(cell.Summary.Running);
            text.AppendLine();
            foreach (XRControl child in Controls)
                child.Write(text, depth + 1);
        }
    }

    /// <summary>Adding a control makes it the owner's child.</summary>
    public class XRControlCollection : Collection<XRControl>
    {
        private readonly XRControl owner;

        public XRControlCollection(XRControl owner) { this.owner = owner; }

        protected override void InsertItem(int index, XRControl item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class Band : XRControl { }

    public class XRTable : XRControl { }

    public class XRTableRow : XRControl { }

    public class XRTableCell : XRControl
    {
        public XRTableRow Row => Parent as XRTableRow;
        public XRSummary Summary { get; } = new XRSummary();
    }

    public class XRSummary
    {
        public SummaryRunning Running { get; set; }
        public bool IgnoreNullValues { get; set; }
        public string FormatString { get; set; } = "";
        public SummaryFunc Func { get; set; }
    }

    public class XRBinding
    {
        public XRBinding(string propertyName, object dataSource, string dataMember) : this(propertyName, dataSource, dataMember, null) { }

        public XRBinding(string propertyName, object dataSource, string dataMember, string formatString)
        {
            PropertyName = propertyName;
            DataSource = dataSource;
            DataMember = dataMember;
            FormatString = formatString;
        }

        public string PropertyName { get; }
        public object DataSource { get; }
        public string DataMember { get; }
        public string FormatString { get; }
    }

    public class XtraReport
    {
        public object Tag { get; set; } = "";
        public List<Band> Bands { get; } = new List<Band>();
        public object DataSource { get; set; }
        public PrintingSystem PrintingSystem { get; } = new PrintingSystem();

        /// <summary>Replaces the Tag and the bands with the file's; a missing file throws.</summary>
        public void LoadLayout(string fileName)
        {
            XElement root;
            using (Stream stream = File.OpenRead(fileName))
                root = XElement.Load(stream);
            Tag = (string)root.Attribute("Tag") ?? "";
            Bands.Clear();
            foreach (XElement band in root.Elements())
                Bands.Add((Band)XRControl.Load(band));
        }

        public void ShowPreviewDialog() { Console.Write("Preview\n" + Listing()); }

        /// <summary>
        /// DevExpress shows a non-modal preview here. This stub does the same as ShowPreviewDialog
        /// and writes the listing.
        /// </summary>
        public void ShowPreview() { ShowPreviewDialog(); }

        /// <summary>
        /// This only writes a line. In DevExpress, it closes the preview window opened by
        /// ShowPreview.
        /// </summary>
        public void ClosePreview() { Console.WriteLine("Preview closed"); }

        public void Print() { Console.Write("Printed to the printer\n" + Listing()); }

        internal string Listing()
        {
            var text = new StringBuilder();
            foreach (Band band in Bands)
                band.Write(text, 0);
            return text.ToString();
        }
    }
}
