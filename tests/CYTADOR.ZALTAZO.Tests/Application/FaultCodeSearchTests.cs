/*
 * Tests fault-code search over an index built from two fault codes and a disclaimer. Each test
 * instance builds the index in its own temporary folder, and Dispose deletes it, so every xUnit
 * test gets a fresh index. Queries go through the searcher and data accessor resolved from the
 * test container.
 */
using CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors;
using CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors.Exceptions;
using CYTADOR.ZALTAZO.Mobile.FaultCodes.Search;
using FaultCodeServer;
using Prism.Ioc;

namespace CYTADOR.ZALTAZO.Tests.Application;

public class FaultCodeSearchTests : IDisposable
{
    readonly string _folder = Path.Combine(Path.GetTempPath(), "zaltazo-index-" + Guid.NewGuid().ToString("N"));
    readonly IContainerProvider _container = ApplicationServices.Create();

    public FaultCodeSearchTests()
    {
        // Both messages wrap their words in HTML markup. The tests below depend on those words
        // still matching and on the returned message still containing them.
        FaultCodeIndex.Build(new FaultCodeData("Reference only.",
        [
            FaultCode("79-00-00", "<div style=\"background-color: #000000\"><span style=\"color: #FF0000\">ENG 1</span><span>OIL LO PR</span></div>"),
            FaultCode("29-10-00", "<div><span style=\"color: #FFBF00\">HYD</span><span>G SYS LO PR</span></div>"),
        ]), _folder);
    }

    static Dictionary<string, string> FaultCode(string ata, string message) => new()
    {
        ["ATA"] = ata, ["Applicability"] = "A320", ["Message"] = message, ["Description"] = "Description " + ata,
        ["Recommendations"] = "Reset " + ata, ["ReferenceType"] = "TSM", ["ReferenceSection"] = ata + "-810", ["ReferenceTitle"] = "Title " + ata,
    };

    /// <summary>
    /// Only the Message field is queried. The folder is a parameter so that a folder which does not
    /// exist can be passed in.
    /// </summary>
    List<Mobile.FaultCodes.FaultCode> Search(string text, string folder) =>
        _container.Resolve<IFaultCodeSearcher>().LookupSearch(folder, new PerFieldLookupQueryBuilder(["Message"], text));

    [Fact]
    public void Every_word_of_the_message_must_match_and_the_result_carries_all_fields()
    {
        // 'lo PR' matches both codes regardless of case, because both messages contain LO and PR.
        Assert.Equal(["29-10-00", "79-00-00"], Search("lo PR", _folder).Select(f => f.ATA).Order());

        var found = Assert.Single(Search("Oil lo", _folder));
        Assert.Equal(FaultCode("79-00-00", found.Message), new Dictionary<string, string>
        {
            ["ATA"] = found.ATA, ["Applicability"] = found.Applicability, ["Message"] = found.Message, ["Description"] = found.Description,
            ["Recommendations"] = found.Recommendations, ["ReferenceType"] = found.ReferenceType, ["ReferenceSection"] = found.ReferenceSection, ["ReferenceTitle"] = found.ReferenceTitle,
        });
        Assert.Contains("OIL LO PR", found.Message);
        // Nothing is found for 'oil hyd': OIL is only in 79-00-00 and HYD only in 29-10-00, so
        // every word has to match within the same code.
        Assert.Empty(Search("oil hyd", _folder));
    }

    [Fact]
    public void The_disclaimer_is_kept_apart_from_the_fault_codes()
    {
        var accessor = _container.Resolve<IFaultCodesDataAccessor>();
        Assert.Equal(2, accessor.GetAll(_folder).Count());
        // The disclaimer contains 'Reference', yet searching for it finds nothing, so it is kept
        // out of the searchable fault codes.
        Assert.Empty(Search("reference", _folder));
        Assert.Equal("Reference only.", accessor.GetDisclaimer(_folder));
    }

    [Fact]
    public void A_missing_source_folder_is_reported()
    {
        Assert.Throws<FaultCodesSourceNotFoundException>(() => Search("oil", _folder + "-missing"));
    }

    public void Dispose() => Directory.Delete(_folder, true);
}
