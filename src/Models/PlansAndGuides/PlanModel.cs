/*
 * Holds a plan's title and description, and derives PlanID by placing the integer id in a Guid's
 * first field with all other fields zero, so id 5 becomes 00000005-0000-0000-0000-000000000000.
 */
using Jetty_Mobile.Helpers.Enums;
using Jetty_Mobile.Helpers.Utility;
using Microsoft.Maui.Controls;
using System;
using Color = Microsoft.Maui.Graphics.Color;
using Mopups.Services;
using Jetty_Mobile.Models.Common;
using Jetty_Mobile.Models.Users;

namespace Jetty_Mobile.Models.PlansAndGuides
{
    public class PlanModel : BaseModel
    {
        // the server's int id, as GetPlanDetail(Guid) takes it
        public Guid? PlanID => new Guid(id, 0, 0, new byte[8]);

        public string Title { get; set; }

        public string description { get; set; }
    }
}
