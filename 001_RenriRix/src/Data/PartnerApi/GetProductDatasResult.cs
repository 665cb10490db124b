/*
 * A list of product records that can look up one record by its reference GUID.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Data.PartnerApi
{
    public class GetProductDatasResult : List<GetProductDataProduct>
    {
        public GetProductDataProduct? GetProduct(string refGuid)
        {
            // Exact, case-sensitive match that skips null entries; returns the first match, or
            // null.
            return this.FirstOrDefault((pd) => pd?.ReferenceGuid == refGuid);
        }
    }
}
