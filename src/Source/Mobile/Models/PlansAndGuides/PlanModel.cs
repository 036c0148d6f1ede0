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
        public Guid? PlanID { get; set; }

        public string Title { get; set; }

        public string description { get; set; }
    }
}
