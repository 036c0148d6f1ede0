/*
 * JSON shapes for a set of publishing statuses, one StatusDetails per status. A constructor fills
 * details from a stored Status entity.
 */
using Newtonsoft.Json;
using Jetty_Mobile.DeviceDB.DBEntities;

namespace Jetty_Mobile.Models.Common;

public class StatusDefinition
{
    public StatusDetails publish { get; set; }
    public StatusDetails future { get; set; }
    public StatusDetails draft { get; set; }
    public StatusDetails pending { get; set; }

    /// <summary>
    /// "private", "protected" and "public" are C# keywords, so JsonProperty maps these JSON names
    /// onto differently named properties.
    /// </summary>
    [JsonProperty("private")]
    public StatusDetails Private { get; set; }

    public StatusDetails trash { get; set; }
}

public class StatusDetails
{
    public string name { get; set; }

    [JsonProperty("private")]
    public bool privateFlag { get; set; }

    [JsonProperty("protected")]
    public bool protectedFlag { get; set; }

    [JsonProperty("public")]
    public bool publicFlag { get; set; }
    public bool queryable { get; set; }
    public bool show_in_list { get; set; }
    public string slug { get; set; }
    public bool date_floating { get; set; }

    /// <summary>
    /// Used when deserializing, since Newtonsoft uses the parameterless constructor when one
    /// exists.
    /// </summary>
    public StatusDetails()
    {
    }

    /// <summary>
    /// Copies each field from the entity, which must not be null.
    /// </summary>
    public StatusDetails(Status dbEntity)
    {
        name = dbEntity.Name;
        privateFlag = dbEntity.IsPrivate;
        protectedFlag = dbEntity.IsProtected;
        publicFlag = dbEntity.IsPublic;
        queryable = dbEntity.IsQueryable;
        show_in_list = dbEntity.ShowInList;
        slug = dbEntity.Slug;
        date_floating = dbEntity.DateFloating;
    }
}
