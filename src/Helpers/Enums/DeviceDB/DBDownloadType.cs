namespace Jetty_Mobile.Helpers.Enums.DeviceDB;

/// <summary>
/// Every member has an explicit number, so members can be reordered or added without shifting
/// existing values.
/// </summary>
public enum DBDownloadType
{
    /// <summary>
    /// API Response endpoint name could not be resolved.
    /// </summary>
    Invalid = -1,

    /// <summary>
    /// API Response endpoint name not found.
    /// </summary>
    NotFound = 0,

    /// <summary>
    /// API Response endpoint name resolved but matching UploadType was not found.
    /// </summary>
    None = 1,

    /// <summary>
    /// The whole-cache downloads take multiples of 10 below 100, kept clear of the per-table ranges
    /// from 1010 upward.
    /// </summary>
    CoreCache = 10,      // ==> API: /devicecache/core
    MasterCache = 20,    // ==> API: /devicecache/master
    ClientCache = 30,    // ==> API: /devicecache/company
    IncidentCache = 40,  // ==> API: /devicecache/incident
    PeriodCache = 50,    // ==> API: /devicecache/period

    /// <summary>
    /// MasterDBClientCode sits after the whole-cache values at 60, still below the per-table
    /// ranges.
    /// </summary>
    MasterDBClientCode = 60, // ==> API: /master/client-code

    #region API: Core Cache(API Response Endpoint name will default to Core:[UploadType enum name],...)

    /// <summary>
    /// Core tables take the 1000 block in steps of 10, leaving nine free values between neighbours.
    /// </summary>
    AppOption = 1010,      // ==> API: /core/app-option[?uuid={uuid}]
    AppPermission = 1020,  // ==> API: /core/app-permission[?uuid={uuid}]
    AppRole = 1030,        // ==> API: /core/app-role[?uuid={uuid}]
    AppRolePermission = 1040, // ==> API: /core/app-role-permission[?uuid={uuid}]
    AppUserRole = 1050,       // ==> API: /core/app-user-role[?uuid={uuid}]

    #endregion API: Core Cache

    #region API: Master Cache(API Response Endpoint name will default to Master:[UploadType enum name],...)

    /// <summary>
    /// Master tables take the 2000 block, following the same step of 10.
    /// </summary>
    DefObjective = 2010, // ==> API: /master/def-objective[?uuid={uuid}]
    DefPriority = 2020,  // ==> API: /master/def-priority[?uuid={uuid}]

    #endregion API: Master Cache

    #region API: Client Cache(API Response Endpoint name will default to CLient:[UploadType enum name],...)

    /// <summary>
    /// The client region holds three blocks: IAP tables in the 3000s, ICS tables in the 4000s and
    /// reference tables in the 5000s.
    /// </summary>
    IAPActivity = 3010,  // ==> API: /client/iap-activity
    IAPActivityPicture = 3020,  // ==> API: /client/iap-activity-picture
    IAPChecklist = 3030,        // ==> API: /client/iap-checklist
    IAPChecklistItem = 3040,    // ==> API: /client/iap-checklist-item
    IAPCritique = 3050,         // ==> API: /client/iap-critique
    IAPCritiqueDetail = 3060,   // ==> API: /client/iap-critique-detail
    IAPHeader = 3070,           // ==> API: /client/iap-header
    IAPImage = 3080,            // ==> API: /client/iap-image
    IAPImageFolder = 3090,      // ==> API: /client/iap-image-folder
    IAPIncident = 3100,         // ==> API: /client/iap-incident
    /// <summary>
    /// A table fetched from both /master and /client uses one step for both: the master variant
    /// ends in 0 and the client variant adds 1, as in 3110 and 3111.
    /// </summary>
    IAPMainResourceMaster = 3110, // ==> API: /master/resources
    IAPMainResourceClient = 3111, // ==> API: /client/resources
    IAPOrganizationMaster = 3120, // ==> API: /master/organizations
    IAPOrganizationClient = 3121, // ==> API: /client/organizations
    IAPPeriod = 3130,           // ==> API: /client/iap-period
    IAPPersonMaster = 3140,     // ==> API: /master/persons
    IAPPersonClient = 3141,     // ==> API: /client/persons
    IAPPicture = 3150,          // ==> API: /client/iap-picture
    IAPPositionMaster = 3160,   // ==> API: /master/positions
    IAPPositionClient = 3161,   // ==> API: /client/positions
    IAPSource = 3170,           // ==> API: /client/iap-source

    /// <summary>
    /// ICS tables restart the step-of-10 sequence at 4010.
    /// </summary>
    ICSAmbulance = 4010,        // ==> API: /client/ics-ambulance
    ICSArea = 4020,             // ==> API: /client/ics-area
    ICSAreaPerson = 4030,       // ==> API: /client/ics-area-person
    ICSDiagramPosition = 4040,  // ==> API: /client/ics-diagram-position
    ICSEvent = 4050,            // ==> API: /client/ics-event
    ICSHeader = 4060,           // ==> API: /client/ics-header
    ICSHospital = 4070,         // ==> API: /client/ics-hospital
    ICSMedStation = 4080,       // ==> API: /client/ics-medstation
    ICSNote = 4090,             // ==> API: /client/ics-note
    ICSNotification = 4100,     // ==> API: /client/ics-notification
    ICSObjective = 4110,        // ==> API: /client/ics-objective
    ICSPriority = 4120,         // ==> API: /client/ics-priority
    ICSResource = 4130,         // ==> API: /client/ics-resource
    ICSResourceDailyCost = 4140, // ==> API: /client/ics-resource-daily-cost
    ICSResourcePicture = 4150,  // ==> API: /client/ics-resource-picture
    ICSResourceTypeMaster = 4160, // ==> API: /master/resource-types
    ICSResourceTypeClient = 4161, // ==> API: /client/resource-types
    ICSWeatherCurrent = 4170,    // ==> API: /client/wx-current
    ICSWeatherForecast = 4180,   // ==> API: /client/wx-forecast
    ICSWeatherTide = 4190,       // ==> API: /client/wx-tide

    RefAreaTypeMaster = 5010,   // ==> API: /master/area-types
    RefAreaTypeClient = 5011,   // ==> API: /client/area-types
    /// <summary>
    /// Reference tables with no client variant point only at /master, yet still sit inside the
    /// client region.
    /// </summary>
    RefCountry = 5020,          // ==> API: /master/countries
    RefHotZone = 5030,          // ==> API: /master/hot-zones
    RefIncidentCategory = 5040, // ==> API: /master/incident-categories
    RefIncidentLevel = 5050,    // ==> API: /master/incident-levels
    RefIncidentType = 5060,     // ==> API: /master/incident-types
    RefObjectiveCategory = 5070, // ==> API: /master/objective-categories
    RefOrgTypeMaster = 5080,     // ==> API: /master/org-types
    RefOrgTypeClient = 5081,     // ==> API: /client/org-types
    RefState = 5090,            // ==> API: /master/states
    RefStatus = 5100,           // ==> API: /master/status
    RefTimeSpan = 5110,         // ==> API: /master/time-span
    RefTimezone = 5120,         // ==> API: /master/timezones
    RefUnitQuantityMaster = 5130, // ==> API: /master/unit-quantities
    RefUnitQuantityClient = 5131, // ==> API: /client/unit-quantities
    RefUnitSizeMaster = 5140,   // ==> API: /master/unit-sizes
    RefUnitSizeClient = 5141,   // ==> API: /client/unit-sizes
    RefUnitType = 5150,         // ==> API: /master/unit-types
    RefWeatherImage = 5160,     // ==> API: /master/wx-image-defs


    #endregion API: CIient Cache
}
