namespace RenriRix.Data
{
    /// <summary>A feature of the config file; those with a group other than "Insert" are selection tools.</summary>
    public class FeatureData
    {
        public string Key { get; set; }
        public string ModuleKey { get; set; }
        public string ManufacturerName { get; set; }
        public string FeatureGroupKey { get; set; }
        public string HelpUrl { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
    }

    /// <summary>A manufacturer's ribbon item, which the user can show or hide in the selection tool list.</summary>
    public class ManufacturerData
    {
        public string Name { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    /// <summary>One product of a multi insert and how far it has come.</summary>
    public class MultiInsertProduct
    {
        public string ReferenceGuid { get; set; }
        public string Name { get; set; }
        public bool IsDownloaded { get; set; }
        public bool IsInserted { get; set; }
        public bool HasFailed { get; set; }
        public bool IsFinished => IsInserted || HasFailed;
    }
}

namespace RenriRix.Data.Cloud
{
    public class MarketArea
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }

    /// <summary>The user's saved visibility of one selection tool.</summary>
    public class FeatureVisibility
    {
        public string ModuleKey { get; set; }
        public bool IsVisible { get; set; }
    }
}

namespace RenriRix.Data.PartnerApi
{
    public class GetProductDataProduct
    {
        public string ReferenceGuid { get; set; }
        public string ProductId { get; set; }
        public string Name { get; set; }
    }
}
