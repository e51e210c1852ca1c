using System.IO;
using System.Linq;
using System.Xml;
using BrideNo;
using ComponentOwl.BetterListView;
using Xunit;

namespace BrideNo.Tests
{
    /// <summary>
    /// Export of the installed products, and the items of the checked products, to
    /// XML.
    /// </summary>
    public class ExportTests
    {
        private const string Cerec = "{E7A00001-0000-4000-8000-000000000001}";

        [Fact]
        public void ExportsInstalledProductsAndTheCheckedProductsItems()
        {
            string scratch = Machine.Reset("export");
            string apppath = Machine.Install(Cerec, "CEREC SW 5.3.1.123", scratch + "/Evvovik", "CEREC", "CEREC");
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                Machine.Call(form, "StartFindClick", null, null);
                Machine.Wait(form);

                // File > Export list of installed products: what the menu item writes to the file
                // chosen in its dialog.
                Machine.Get<EvvovikProductManager>(form, "SPM").ExportProductDefinitions(string.Empty, scratch + "/products.xml", true);
                XmlDocument list = new XmlDocument();
                list.Load(scratch + "/products.xml");
                XmlElement product = (XmlElement)list.SelectSingleNode("EvvovikProductConfiguration/EvvovikProduct");
                Assert.Equal(1, list.SelectNodes("EvvovikProductConfiguration/EvvovikProduct").Count);
                Assert.Equal(new[] { Cerec, "5.3.1", "123", apppath }, new[] { "ProductCode", "BaseFullVersion", "BuildVersion", "ApplicationPath" }.Select(product.GetAttribute));

                // File > Export selected products items, to the folder chosen in its dialog.
                Assert.Single(Machine.Get<BetterListView>(form, "ProductsBLV").Items).Checked = true;
                Program.ExportFolder = scratch + "/";
                Machine.Call(form, "StartExportProducts");
                Machine.Wait(form);
                string file = Assert.Single(Directory.GetFiles(scratch, "BrideNo_Itemlist_CEREC_5.3.1_123_*_" + Cerec + ".xml"));
                XmlDocument items = new XmlDocument();
                items.Load(file);
                Assert.Contains(items.SelectNodes("EvvovikProductManager/EvvovikProduct/EvvovikItem").Cast<XmlElement>(),
                    item => item.GetAttribute("ItemType") == "Regkey" && item.GetAttribute("ItemName") == Machine.Uninstall + Cerec);
            }
        }
    }
}
