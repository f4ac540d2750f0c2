// Stand-in for Crystal Reports' CrystalDecisions.Shared.ExportFormatType: the formats the shop exports to.
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        PortableDocFormat,
        Excel,
        ExcelRecord,
        RichText,
        WordForWindows,
        HTML40
    }
}
