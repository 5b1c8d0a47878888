/*
 * Plain mutable record of one mission's outcome, holding passenger tallies with their point
 * values, pitch, roll and speed readings and penalties, and the final score and stars.
 */
#region Namespaces

#endregion

public class GameplaySharedConfigs {

	#region Public Class Fields

	public bool missionCompleted;

	public int totalPassengers;

	public int safePassengers;
	public int safePassengersPoints;
	public int hurtedPassengers;
	public int hurtedPassengersPoints;
	public int deadPassengers;
	public int deadPassengersPoints;

	public int pitchErrorPoints;
	public int rollErrorPoints;
	public int speedErrorPoints;

	public int pitchAngle;
	public int rollAngle;
	public int speedValue;

	public int pitchDelta;
	public int rollDelta;
	public int speedDelta;

	public int earnedPoints;
	public int stars;

	#endregion
}
