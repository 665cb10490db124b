/*
 * Data holder for the active product, passed to the view's properties dialog; conSize starts as a
 * new CConnectionSize rather than null.
 */
using MagiQpdSrv;

namespace BrowserClient
{
  public class ProductInfo
  {
    public ProductInfo()
    {
      conSize = new CConnectionSize();
    }

    public CConnectionSize conSize { get; set; }
    public float dpTot_pa { get; set; }
    public string familyId { get; set; }
    public bool isFamily { get; set; }
    public partClassId pcId { get; set; }
    public processId prId { get; set; }
    public short qmdMaxVer  { get; set; }
    public float qv_ls { get; set; }
    public string sizeId { get; set; }
  }
}
