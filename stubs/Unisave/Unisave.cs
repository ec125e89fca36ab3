// Stand-in for Unisave's server side (not Unisave's code): facets, entities saved as documents in
// memory for the life of the process, and DB.Query running a facet's AQL over those documents.
// No ArangoDB: the query runner (AqlQuery.cs) knows only the AQL that the facets here use.
using System.Collections.Generic;
using LightJson;
using Unisave.Facades;

namespace Unisave.Facets
{
    public abstract class Facet
    {
    }
}

namespace Unisave.Entities
{
    public abstract class Entity
    {
        JsonObject document;

        // Stores the public fields in the collection "e_" + the class name; a second Save updates.
        public void Save()
        {
            if (document == null)
            {
                DB.Collection("e_" + GetType().Name).Add(document = new JsonObject());
            }
            foreach (var field in GetType().GetFields())
            {
                document[field.Name] = AqlQuery.Normal(field.GetValue(this));
            }
        }
    }
}

namespace Unisave.Facades
{
    public static class DB
    {
        static readonly Dictionary<string, List<JsonObject>> collections = new Dictionary<string, List<JsonObject>>();

        public static AqlQuery Query(string aql)
        {
            return new AqlQuery(aql);
        }

        internal static List<JsonObject> Collection(string name)
        {
            if (!collections.TryGetValue(name, out var documents))
            {
                collections[name] = documents = new List<JsonObject>();
            }
            return documents;
        }
    }
}
