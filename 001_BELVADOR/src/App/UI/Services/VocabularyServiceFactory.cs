/*
 * Loads the schemes' vocabularies from a JSON asset on first request and keeps them in one shared
 * instance, from which callers pick the vocabulary for a state abbreviation, falling back to the
 * first entry.
 */
using BELVADOR.Model.DTO;
using BELVADOR.Setting;
using Newtonsoft.Json;

namespace BELVADOR.App.UI.Services;

/// <summary>
/// The schemes' vocabularies, read once from the SchemeVocabulary.json asset.
/// </summary>
public class VocabularyServiceFactory
{
    private static VocabularyServiceFactory _instance;
    private readonly List<SchemeVocabularyDto> _vocabularies;

    private VocabularyServiceFactory(List<SchemeVocabularyDto> vocabularies)
    {
        _vocabularies = vocabularies;
    }

    public static async Task<VocabularyServiceFactory> GetInstanceAsync()
    {
        // The asset is read and parsed only while no instance exists; later calls return the
        // cached one.
        return _instance ??= new VocabularyServiceFactory(JsonConvert.DeserializeObject<List<SchemeVocabularyDto>>(
            await FileSystemUtilities.ReadMauiAssetAsStringAsync("SchemeVocabulary.json").ConfigureAwait(false)));
    }

    public static VocabularyServiceFactory GetInstance()
    {
        return _instance ?? Task.Run(GetInstanceAsync).Result;
    }

    /// <summary>
    /// The vocabulary of the state, else the first one listed.
    /// </summary>
    public SchemeVocabularyDto GetVocabularyForState(string stateAbbrev)
    {
        // Matching is exact and case-sensitive, and the fallback needs at least one vocabulary in
        // the asset.
        return _vocabularies.FirstOrDefault(v => v.StateAbbrev == stateAbbrev) ?? _vocabularies[0];
    }

    public SchemeVocabularyDto GetVocabularyForCurrentState()
    {
        return GetVocabularyForState(Settings.POSStateAbbrev);
    }
}
