/*
 * Copies a NoteModel into the shape used when posting a note, keeping its dates, text fields,
 * title, content, template and followers.
 */
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Models.Notes;

class NotePostModel
{
    public NotePostModel(NoteModel sourceData)
    {
        // A zero id is treated as no id and becomes null; any other value is copied as it is.
        id = sourceData.id == 0
            ? null
            : sourceData.id;

        date = sourceData.date;
        date_gmt = sourceData.date_gmt;
        modified = sourceData.modified;
        modified_gmt = sourceData.modified_gmt;

        slug = sourceData.slug;
        status = sourceData.status;
        type = sourceData.type;
        link = sourceData.link;
        title = sourceData.title;
        content = sourceData.content;

        template = sourceData.template;
        // The followers list is shared with the source note rather than copied, so a change to one
        // shows in the other.
        followers = sourceData.followers;
    }

    public int? id {get; set;}

    public DateTime? date {get; set;}
    public DateTime? date_gmt {get; set;}
    public DateTime? modified {get; set;}
    public DateTime? modified_gmt {get; set;}

    public string? slug {get; set;}
    public string? status {get; set;}
    public string? type {get; set;}
    public string? link {get; set;}
    public ItemContent? title {get; set;}
    public ItemContent? content {get; set;}
    public string? template {get; set;}
    public List<Users.UserModel>? followers {get; set;}
}
