// Stand-in for QProductProperties, the maker's product properties dialogs, which no registry serves.
// Only the members the browser client calls: plain dialogs that show what they are given.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MagiQpdSrv;

namespace QProductProperties
{
    public class ProductPropertiesConf
    {
        public ProductPropertiesConf(MemoryStream buffer, partClassId pcId, short qmdMaxVer, string marketArea)
        {
            this.buffer = buffer;
            this.pcId = pcId;
            this.qmdMaxVer = qmdMaxVer;
            this.marketArea = marketArea;
        }

        internal MemoryStream buffer { get; }
        internal partClassId pcId { get; }
        internal short qmdMaxVer { get; }
        internal string marketArea { get; }

        /// <summary>
        /// The text a properties dialog shows; there is nothing to show before a product is picked.
        /// </summary>
        internal string Describe(string title, string productId, string opPoint)
        {
            if (buffer == null)
                throw new InvalidOperationException("No product is selected.");
            return $"{title}: {productId}\r\nPart class: {(int)pcId}\r\nQModel version: {qmdMaxVer}\r\nMarket area: {marketArea}\r\n"
                + $"Operation point: {opPoint}\r\n\r\n{Encoding.UTF8.GetString(buffer.ToArray()).Replace("\n", "\r\n")}";
        }

        internal static Form Dialog(string caption, string text)
        {
            var form = new Form { Text = caption, ClientSize = new System.Drawing.Size(420, 320) };
            form.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = text });
            return form;
        }
    }

    public static class HostedProductProperties
    {
        /// <summary>
        /// Opens a modeless properties window beside the host.
        /// </summary>
        public static void showProperties(ProductPropertiesConf props, string familyId, string sizeId, CConnectionSize conSize)
        {
            ProductPropertiesConf.Dialog("Hosted product properties", props.Describe("Product", sizeId + familyId, "")).Show();
        }
    }

    public static class CProductProperties
    {
        public static void familyProperties(IWin32Window owner, ProductPropertiesConf props, string familyId, ref string displayOpPt,
            ref CConnectionSize conSize, CProcessInfo procInfo, bool flag1, bool flag2, bool flag3, bool flag4, bool flag5)
        {
            displayOpPt = procInfo.opPoint.ToString();
            using (var dialog = ProductPropertiesConf.Dialog("Family properties", props.Describe("Family", familyId, displayOpPt)))
                dialog.ShowDialog(owner);
        }

        public static void sizeProperties(IWin32Window owner, ProductPropertiesConf props, string familyId, string sizeId,
            CConnectionSize conSize, CProcessInfo procInfo, bool flag1, bool flag2, bool flag3, bool flag4)
        {
            using (var dialog = ProductPropertiesConf.Dialog("Size properties", props.Describe("Size", sizeId, procInfo.opPoint.ToString())))
                dialog.ShowDialog(owner);
        }
    }
}
