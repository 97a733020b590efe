// Stand-in for the noticeboard host's database container: its NB_Item rows are kept in a JSON
// file (path from the NB_ITEM_FILE environment variable, default NB_Item.json) and written on
// SaveChangesAsync.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Wizdom365.DAL.EF.DAL
{
    public class NB_Item
    {
        public int ItemID { get; set; }
        public string ExternalID { get; set; }
    }

    public class WizdomContainer : IDisposable
    {
        public static string FilePath => Environment.GetEnvironmentVariable("NB_ITEM_FILE") ?? "NB_Item.json";

        public List<NB_Item> NB_Item { get; }

        public WizdomContainer()
        {
            NB_Item = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<List<NB_Item>>(File.ReadAllText(FilePath))
                : new List<NB_Item>();
        }

        public Task<int> SaveChangesAsync()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(NB_Item));
            return Task.FromResult(NB_Item.Count);
        }

        public void Dispose()
        {
        }
    }
}
