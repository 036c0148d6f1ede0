/*
 * Data shape for a checklist, serialized under exactly these lowercase property names, with no
 * logic beyond BaseModel.
 */
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Helpers;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace Jetty_Mobile.Models.Checklists;

public class ChecklistModel : BaseModel
{
    public string name { get; set; }
    public string description { get; set; }
    public bool isCompleted { get; set; }
    public bool isActive { get; set; }
    public int parent { get; set; }
    public int position { get; set; }
}
