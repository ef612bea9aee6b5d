/*
 * Result codes for moving a survey: success, all-zero distances, three collision directions, or
 * non-rectilinear image.
 */
namespace BrinoTra.Controls
{
    public enum MoveSurveyStatus
    {
        OK,
        AllDistancesAreZero,
        CollisionForward,
        CollisionRight,
        CollisionLeft,
        ImageIsNotRectilinear,
    }
}
