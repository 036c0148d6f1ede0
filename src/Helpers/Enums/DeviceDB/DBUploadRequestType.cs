namespace Jetty_Mobile.Helpers.Enums.DeviceDB;

public enum DBUploadRequestType
{
    Invalid = 0, // No type assigned

    AlertAcknowledge,       // ==> API: /tracking/accept-alert/{Tripid}
    AVLUpdate,              // ==> API: /tracking/sendtripavl  				
    ScribeDataValueUpdate = 3,  // ==> API: /tracking/scribe/value/update
    ShiftLogPost,           // ==> API: /tracking/post-shift-data/{DataShiftTypeID}/{DataValue}/{TripID}       				
    TripCallTypeChange,     // ==> API: /tracking/changecalltype/{CallTypeid}/{TripId}    			
    TripCancel,             // ==> API: /tracking/cancel/trip/{Tripid}/{Comment}				
    TripDestinationChange = 7,  // ==> API: /tracking/changedestination/{TripId}/{DestinationId}/{TypeofDest} 
    TripPriorityChange,     // ==> API: /tracking/new-priority/{Tripid}/{PriorityId}		
    TripTimestampPost,      // ==> API: /tracking/post-time/{atTime}/{tripId}/{statusId}	
    TripUpdate              // ==> API: /tracking/tripdata 
};
