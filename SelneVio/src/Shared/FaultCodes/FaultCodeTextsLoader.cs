using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using EmbeddedResources;
using Newtonsoft.Json;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared.FaultCodes
{
    /// <summary>
    /// Fills the fault code texts database from the texts shipped with the app (FaultCodeTexts.json)
    /// when the stored version differs from FaultCodeTextsDatabase.DatabaseVersion, or the database
    /// is empty, and hands the texts to every FaultCode lookup.
    /// </summary>
    public static class FaultCodeTextsLoader
    {
        public const string ResourceName = "FaultCodeTexts.json";

        public static async Task LoadAsync(Task databaseInit)
        {
            await databaseInit;
            var database = Singleton<FaultCodeTextsDatabase>.Instance;
            if (UserSettings.FaultCodeTextsDatabaseVersion != FaultCodeTextsDatabase.DatabaseVersion || await database.FaultCodesCount() == 0)
            {
                var json = Encoding.UTF8.GetString(ResourceLoader.GetEmbeddedResourceBytes(Assembly.GetAssembly(typeof(ResourceLoader)), ResourceName));
                await database.DeleteAllAsync<FaultCodeInfo>();
                foreach (var info in JsonConvert.DeserializeObject<List<FaultCodeInfo>>(json))
                {
                    await database.SaveItemAsync(info);
                }
                UserSettings.FaultCodeTextsDatabaseVersion = FaultCodeTextsDatabase.DatabaseVersion;
            }
            FaultCodeTexts.FaultCodeTextsDb = await database.GetItemsAsync();
        }
    }
}
