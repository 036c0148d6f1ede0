/*
 * Note kinds stored as a byte, with explicit values from 1 to 10.
 */
namespace Jetty_Mobile.Helpers.Enums;

public enum NoteType : byte
{
    SafetyMessage = 1,
    ics206MedProc = 2,
    ics201_1IncidentDesc = 3,
    ics205RadioComs = 4,
    ics223Narrative = 10
}
