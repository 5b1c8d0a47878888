/*
 * Tracks passenger panic during a flight and scores the landing. On gameplay start it resets all
 * score state and starts the panic checks one second later. Each FixedUpdate then smooths the
 * airplane's panic into PanicLevel and, above the injury threshold, schedules ApplyPanic after a
 * random delay to injure or kill passengers. On touchdown it measures roll, pitch and speed errors
 * and either fails the landing or turns casualties and errors into ScorePoints, then lets panic
 * decay to zero. Pending Invoke calls are cancelled when gameplay ends, when the end phase begins
 * and whenever checking stops.
 */
using UnityEngine;

using System.Linq;
using System.Collections.Generic;

public class ScoreCoordinator : GameplayComponent
{
	/// <summary>
	/// Panic levels are integers on a scale up to MaxPanicLevel; going up past the red threshold
	/// raises PanicRed.
	/// </summary>
	public const int YellowPanicLevelThreshold = 6;
	
	public const int RedPanicLevelThreshold = 12;
	
	public const int MaxPanicLevel = 18;
	
	/// <summary>
	/// Above 9, panic injures passengers; above 15 it kills them instead.
	/// </summary>
	public const int InjuryPanicLevelThreshold = 9;
	
	public const int DeathPanicLevelThreshold = 15;
	
	/// <summary>
	/// Delay ranges in seconds before a scheduled ApplyPanic runs; both ranges are 2 to 4 seconds.
	/// </summary>
	public const float MinInjuryDelay = 2f;
	
	public const float MaxInjuryDelay = 4f;
	
	public const float MinDeathDelay = 2f;
	
	public const float MaxDeathDelay = 4f;
	
	/// <summary>
	/// Smoothed panic target; each read of ActualPanicLevel moves it one step toward the airplane's
	/// current value.
	/// </summary>
	private float panicFactor = 0f;
	
	/// <summary>
	/// PanicLevel saved when checking stops; the post-landing decay runs from this value down to
	/// zero.
	/// </summary>
	private int lastPanicLevel = 0;
	
	private int panicLevel = 0;
	
	/// <summary>
	/// Running casualty counts; AddHurtedPeople keeps their sum no greater than Passengers.
	/// </summary>
	private int injuredPassengers = 0;
	
	private int deadPassengers = 0;
	
	/// <summary>
	/// True while one ApplyPanic call is scheduled and has not run yet, so that only one is pending
	/// at a time.
	/// </summary>
	private bool panicInvoked = false;
	
	/// <summary>
	/// Set by StartCheckingPanic one second after start; pre-landing panic updates run only while
	/// it is set.
	/// </summary>
	private bool checkStarted = false;
	
	/// <summary>
	/// Set on touchdown to run the panic decay, and cleared when the level reaches zero.
	/// </summary>
	private bool checkPostLandigPanic = false;
	
	private Dictionary<LicenseSet, int> hurtedMap;
	
	private float resetPanicLevelElapsedTime = 0f;
	
	/// <summary>
	/// Length of the post-landing decay in seconds; the elapsed time above counts up to it.
	/// </summary>
	private float resetPanicLevelTime = 10f;
	
	public event System.Action<ScoreCoordinator, MissionFailedCauseSet> LandingDidFail;
	
	public event System.Action<ScoreCoordinator, MissionFailedCauseSet> FlightDidFail;
	
	public event System.Action<ScoreCoordinator> PanicRed;
	
	/// <summary>
	/// The flag tells whether retry is enabled: roll or pitch error points exceeded their total.
	/// </summary>
	public event System.Action<ScoreCoordinator, bool> ScoreCalculated;
	
	public float PanicFactor
	{
		get
		{
			return this.panicFactor;
		}
	}
	
	public int PanicLevel
	{
		get { return this.panicLevel; }
		// PanicRed fires only on an upward crossing of 12: from 11 to 13 it fires, from 13 to 14
		// or 13 to 11 it does not. It fires before the new value is stored.
		set
		{
			if (this.panicLevel < RedPanicLevelThreshold && value >= RedPanicLevelThreshold)
			{
				EventUtilities.NotifyAction<ScoreCoordinator>(this.PanicRed, this);
			}
			
			this.panicLevel = value;
		}
	}
	
	/// <summary>
	/// Reading this has a side effect: every read moves panicFactor one step, so it is read once
	/// per tick.
	/// </summary>
	private int ActualPanicLevel
	{
		get
		{
			var airplane = Controller.AirplaneController;
			var panicExtra = RemoteConfiguration.MainController.JerkExtra;
			var actualPanicFactor = airplane.PanicLevel * airplane.AccelerationJerkFactor * panicExtra;
			
			var willIncrease = this.panicFactor < actualPanicFactor;
			var panicInterpolationTime = willIncrease ? airplane.TimeToIncreasePanic : airplane.TimeToCalmDown;
			
			// With deltaTime 0.02 and an interpolation time of 0.98 the factor is 0.02, so
			// panicFactor moves 2% of the way to the target; a time of 0 gives 1, a jump straight
			// to it.
			var interpolationFactor = Time.deltaTime / (panicInterpolationTime + Time.deltaTime);
			
			this.panicFactor = actualPanicFactor * interpolationFactor + this.panicFactor * (1 - interpolationFactor);
			
			// A factor of 0.5 gives RoundToInt(9) = 9; nothing clamps the result to MaxPanicLevel.
			return Mathf.RoundToInt(this.panicFactor * ScoreCoordinator.MaxPanicLevel);
		}
	}
	
	public int Passengers
	{
		get { return MissionBuildingController.MainController.MissionSelected.Passengers; }
	}
	
	public int RollTotalPoints
	{
		get { return 1000; }
	}
	
	public int PitchTotalPoints
	{
		get { return 1000; }
	}
	
	public int SpeedTotalPoints
	{
		get { return 500; }
	}
	
	/// <summary>
	/// 1000 + 1000 + 500 = 2500.
	/// </summary>
	public int ScoreTotalBasePoints
	{
		get { return this.RollTotalPoints + this.PitchTotalPoints + this.SpeedTotalPoints; }
	}
	
	// Get the amound of Safe Pessengers
	public int SafePassengers
	{
		get; set;
	}
	
	// Get the amound of Injured Pessengers
	public int InjuredPassengers
	{
		get; set;
	}
	
	// Get the amound of Dead Pessengers
	public int DeadPassengers
	{
		get; set;
	}
	
	// Get the amound of Injured Passengers due flight
	public int FlyInjuredPassengers
	{
		get; set;
	}
	
	// Get the amound of Dead Passengers due flight
	public int FlyDeadPassengers
	{
		get; set;
	}
	
	// Safe Points
	public int SafePoints
	{
		get; set;
	}
	
	/// <summary>
	/// Points for each percent of safe passengers by difficulty; SafePoints is this times the safe
	/// percentage, and an unlisted difficulty gives 0.
	/// </summary>
	public int SafeTotalPoints
	{
		get
		{
			MissionConfigs selectedMission = MissionBuildingController.MainController.MissionSelected;
			
			if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Easy))
				return 10;
			else if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Normal))
				return 15;
			else if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Hard))
				return 20;
			
			return 0;
		}
	}
	
	// Injured Points
	public int InjuredPoints
	{
		get; set;
	}
	
	/// <summary>
	/// Points for each percent of injured passengers; InjuredPoints adds this times the injured
	/// percentage to the score.
	/// </summary>
	public int InjuredTotalPoints
	{
		get
		{
			MissionConfigs selectedMission = MissionBuildingController.MainController.MissionSelected;
			
			if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Easy))
				return 5;
			else if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Normal))
				return 7;
			else if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Hard))
				return 10;
			
			return 0;
		}
	}
	
	// Dead Points
	public int DeadPoints
	{
		get; set;
	}
	
	/// <summary>
	/// Points for each percent of dead passengers; this times the dead percentage is subtracted
	/// from the score.
	/// </summary>
	public int DeadTotalPoints
	{
		get
		{
			MissionConfigs selectedMission = MissionBuildingController.MainController.MissionSelected;
			
			if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Easy))
				return 15;
			else if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Normal))
				return 22;
			else if (selectedMission.DifficultyLevelSet.Equals(DifficultyLevelSet.Hard))
				return 30;
			
			return 0;
		}
	}
	
	//Get the speed error points gained from an error of 5 km/h
	public int SpeedErrorPoints
	{
		get; set;
	}
	
	public int SpeedBasePoints
	{
		get { return 50; }
	}
	
	//Get the roll error points gained from an error of 1 grade
	public int RollErrorPoints
	{
		get; set;
	}
	
	public int RollBasePoints
	{
		get { return 100; }
	}
	
	//Get the pitch error points gained from an error of 1 grade
	public int PitchErrorPoints
	{
		get; set;
	}
	
	public int PitchBasePoints
	{
		get { return 100; }
	}
	
	// Get actual Score Points
	public int ScorePoints
	{
		get; set;
	}

	public int Stars
	{
		get
		{
			// The maximum is the score with every passenger safe and no error. On Normal it is
			// 2500 + 1500 = 4000, so 3 stars need 3800, 2 need 3200 and 1 needs 2400.
			int max = this.ScoreTotalBasePoints + (this.SafeTotalPoints * 100);
			
			if (this.ScorePoints >= max * 0.95f)
				return 3;
			if (this.ScorePoints >= max * 0.8f)
				return 2;
			if (this.ScorePoints >= max * 0.6f)
				return 1;
			
			return 0;
		}
	}
	
	/// <summary>
	/// Base casualty count for each license, 1 for LicenseE up to 9 for LicenseA, built on first
	/// use; a license missing from it makes the indexer throw.
	/// </summary>
	private Dictionary<LicenseSet, int> HurtedMap
	{
		get
		{
			if (this.hurtedMap == null)
			{
				this.hurtedMap = new Dictionary<LicenseSet, int>();
				
				this.hurtedMap.Add(LicenseSet.LicenseE, 1);
				this.hurtedMap.Add(LicenseSet.LicenseD, 3);
				this.hurtedMap.Add(LicenseSet.LicenseC, 5);
				this.hurtedMap.Add(LicenseSet.LicenseB, 7);
				this.hurtedMap.Add(LicenseSet.LicenseA, 9);
			}
			
			return this.hurtedMap;
		}
	}
	
	public int RollDelta
	{
		get; set;
	}
	
	public int RollAngleImpact
	{
		get; set;
	}
	
	public int PitchDelta
	{
		get; set;
	}
	
	public int PitchAngleImpact
	{
		get; set;
	}
	
	public int SpeedDelta
	{
		get; set;
	}
	
	public int SpeedValueImpact
	{
		get; set;
	}
	
	public override void OnGameplayStarted()
	{
		base.OnGameplayStarted();
		
		this.BeginListeningToGameplayEvents();
		
		// ResetScore cancels pending invokes, so StartCheckingPanic must be scheduled after it.
		this.ResetScore();
		
		base.Invoke("StartCheckingPanic", 1f);
	}
	
	public void FixedUpdate()
	{
		if (!this.IsGameplayStarted || this.IsGameplayPaused)
			return;
		
		if (this.IsEndGamePhase)
		{
			// The end phase cancels pending calls on every tick while it lasts.
			base.CancelInvoke("ApplyPanic");
			base.CancelInvoke("StartCheckingPanic");
			return;
		}
		
		// StartCheckingPanic clears the post-landing flag and StopPanicCheck clears checkStarted,
		// so at most one of these updates does any work.
		this.UpdatePanicPreLanding();
		this.UpdatePanicPostLanding();
	}
	
	public override void OnGameplayEnded()
	{
		base.OnGameplayEnded();
		
		this.EndListeningToGameplayEvents();
		
		base.CancelInvoke("ApplyPanic");
		base.CancelInvoke("StartCheckingPanic");
	}
	
	/// <summary>
	/// Clears every counter, timer and flag; panicLevel is written to the field directly, so no
	/// PanicRed check runs.
	/// </summary>
	private void ResetScore()
	{
		base.CancelInvoke("ApplyPanic");
		base.CancelInvoke("StartCheckingPanic");
		
		this.checkStarted = false;
		this.checkPostLandigPanic = false;
		
		// Reset Panic Level
		this.panicFactor = 0;
		
		// Reset Hurt Remanescent Principals
		this.injuredPassengers = 0;
		this.deadPassengers = 0;
		
		// Reset Panic Level
		this.panicLevel = 0;
		
		// Reset Crew Felling Information
		this.ScorePoints = 0;
		
		// Reset Total of hurt peoples 
		this.SafePassengers = 0;
		this.InjuredPassengers = 0;
		this.DeadPassengers = 0;
		
		this.FlyInjuredPassengers = 0;
		this.FlyDeadPassengers = 0;
		
		// Reset sage points
		this.SafePoints = 0;
		
		// Reset injured points
		this.InjuredPoints = 0;
		
		// Reset dead points
		this.DeadPoints = 0;
		
		// Reset Speed Errors
		this.SpeedErrorPoints = 0;
		this.RollErrorPoints = 0;
		this.PitchErrorPoints = 0;
		
		// Reset Landing Attitudes Reports and Impacts
		this.RollAngleImpact = 0;
		this.PitchAngleImpact = 0;
		this.SpeedValueImpact = 0;
		
		this.SpeedDelta = 0;
		this.RollDelta = 0;
		this.PitchDelta = 0;
		
		// Reset Panic Levels and Timers
		this.lastPanicLevel = 0;
		this.resetPanicLevelElapsedTime = 0f;
		
		// Reset Panic Invocation
		this.panicInvoked = false;
	}
	
	/// <summary>
	/// Runs by Invoke one second after gameplay starts and turns off any post-landing decay.
	/// </summary>
	private void StartCheckingPanic()
	{
		base.CancelInvoke("StartCheckingPanic");
		
		this.checkStarted = true;
		
		this.checkPostLandigPanic = false;
	}
	
	private void CalculateScorePoints()
	{
		// Roll and pitch are whole degrees: a roll of -3 gives an impact of 3 and 300 error
		// points.
		this.RollDelta = Controller.AirplaneController.RollValue;
		this.RollAngleImpact = Mathf.Abs(Controller.AirplaneController.RollValue);
		this.RollErrorPoints = this.RollAngleImpact * this.RollBasePoints;
		
		this.PitchDelta = Controller.AirplaneController.PitchValue;
		this.PitchAngleImpact = Mathf.Abs(Controller.AirplaneController.PitchValue);
		this.PitchErrorPoints = this.PitchAngleImpact * this.PitchBasePoints;
		
		// The delta is negative when the airplane is faster than its landing speed: a landing
		// speed of 140 at 152 km/h gives -12.
		this.SpeedDelta = Mathf.RoundToInt(Controller.AirplaneController.LandingSpeed - Controller.AirplaneController.SpeedInKmH);
		this.SpeedValueImpact = Mathf.Abs(this.SpeedDelta);
		// Integer division: each full 5 km/h costs 50 points, so an impact of 12 gives ratio 2 and
		// 100 points, while 0 to 4 costs nothing.
		int ratio =  this.SpeedValueImpact / 5;
		this.SpeedErrorPoints = ratio * this.SpeedBasePoints;
		
		// Fails at 11 or more degrees of roll or pitch, or at 55 km/h or more over landing speed
		// (ratio 11 or more); landing too slowly never fails here.
		if (this.RollErrorPoints > RollTotalPoints || this.PitchErrorPoints > PitchTotalPoints || (this.SpeedDelta < 0 && this.SpeedErrorPoints > this.SpeedTotalPoints))
		{
			bool roll = this.RollErrorPoints > RollTotalPoints;
			bool pitch = this.PitchErrorPoints > PitchTotalPoints;
			bool speed = this.SpeedErrorPoints > this.SpeedTotalPoints && this.SpeedDelta < 0;
			
			// When several limits are exceeded, roll is reported first, then pitch, then speed.
			var cause = roll ? MissionFailedCauseSet.DueRollAngle : (pitch ? MissionFailedCauseSet.DuePitchAngle : (speed ? MissionFailedCauseSet.DueLandingSpeed : MissionFailedCauseSet.DueLandingAccident));
			
			this.SafePoints = 0;
			this.InjuredPoints = 0;
			this.DeadPoints = 0;
			this.ScorePoints = 0;
			
			EventUtilities.NotifyAction<ScoreCoordinator, MissionFailedCauseSet>(this.LandingDidFail, this, cause);
		}
		else
		{
			// Casualties come only from more than 2 degrees of roll or pitch, or a ratio above 2,
			// which is 15 km/h or more over landing speed.
			if (RollAngleImpact > 2 || PitchAngleImpact > 2 || (ratio > 2 && this.SpeedDelta < 0))
			{
				float hurtedError = this.RollAngleImpact + this.PitchAngleImpact + ratio;
				
				// The injured divisor lies between 3 and 7 and the dead divisor between 12 and 15,
				// so fewer die than are injured.
				float lowPctFactor =  3f + Random.value * 4f;
				float highPctFactor =  12f + Random.value * 3f;
				
				// With LicenseC (5), 4 degrees of roll, no pitch and ratio 0, the error is 4; a
				// low factor of 5 gives round(4) = 4 injured and a high factor of 13 gives
				// round(1.54) = 2 dead.
				float averageHurted = HurtedMap[MissionBuildingController.MainController.MissionSelected.LicenseSet];
				
				// Calculating Hurted (injured) by the World Error Impact 
				float hurtedPctLow = hurtedError / lowPctFactor;
				float hurtedLow = hurtedPctLow * averageHurted;
				
				// Calculating Hurted (injured) by the World Error Impact 
				float hurtedPctHigh = hurtedError / highPctFactor;
				float hurtedHigh = hurtedPctHigh * averageHurted;
				
				// Create Remanescent Hurted People
				int intHurtedLow = Mathf.RoundToInt(hurtedLow); // Injured
				int intHurtedHigh = Mathf.RoundToInt(hurtedHigh); // Deads
				
				// Add Hurt and Injured
				this.AddHurtedPeople(intHurtedLow, intHurtedHigh, false);
				
				// Check if all died
				if (this.deadPassengers >= this.Passengers)
				{
					this.SafePoints = 0;
					this.InjuredPoints = 0;
					this.DeadPoints = 0;
					this.FlyInjuredPassengers = 0;
					this.FlyDeadPassengers = 0;
					this.ScorePoints = 0;
					
					return;
				}
			}
			
			// Get the total of Safe People
			this.SafePassengers = this.Passengers - (this.injuredPassengers + this.deadPassengers);
			this.InjuredPassengers = this.injuredPassengers;
			this.DeadPassengers = this.deadPassengers;
			
			// Get Dead Ratio
			int deadRatio = Mathf.FloorToInt((float)this.DeadPassengers / (float)this.Passengers * 100);
			
			// Get Injured Ratio
			int injuredRatio = Mathf.FloorToInt((float)this.InjuredPassengers / (float)this.Passengers * 100);
			
			// Ajust Injured Ratio
			injuredRatio = ((100 - (deadRatio + injuredRatio)) < 0) ? (100 - deadRatio) : injuredRatio;
			
			// Calculate the Safe Ratio
			int safeRatio = Mathf.Clamp((100 - (deadRatio + injuredRatio)), 0, 100);
			
			// Calculate Safe Points
			this.SafePoints = this.SafeTotalPoints * safeRatio;
			
			// Calculate Injured Points
			this.InjuredPoints = this.InjuredTotalPoints * injuredRatio;
			
			// Calculate Dead Points
			this.DeadPoints = this.DeadTotalPoints * deadRatio;
			
			// Get Score Points
			// ScoreTotalBasePoints + (SafePoints + InjuredPoints - DeadPoints) - (RollErrorPoints + PitchErrorPoints + SpeedErrorPoints)
			this.ScorePoints = this.ScoreTotalBasePoints + (this.SafePoints + this.InjuredPoints - this.DeadPoints) - (this.RollErrorPoints + this.PitchErrorPoints + this.SpeedErrorPoints);
		}
	}
	
	private void UpdatePanicPreLanding()
	{
		if (!this.checkStarted)
			return;
		
		this.PanicLevel = this.ActualPanicLevel;
		
		// On the ground PanicLevel still updates, but no scheduled casualty call is left to run.
		if (Controller.AirplaneController.IsGrounded)
		{
			base.CancelInvoke("ApplyPanic");
			return;
		}
		
		// At or below 9 the pending call is dropped and a new one may be scheduled later.
		if (this.panicLevel <= InjuryPanicLevelThreshold)
		{
			this.panicInvoked = false;
			base.CancelInvoke("ApplyPanic");
			return;
		}
		
		if (!this.panicInvoked)
		{
			// The delay is drawn from the death range and replaced by one from the injury range
			// when the level is 15 or less.
			float invokeTime = Random.value * (MaxDeathDelay - MinDeathDelay) + MinDeathDelay;
			
			if (this.panicLevel <= DeathPanicLevelThreshold)
				invokeTime = Random.value * (MaxInjuryDelay - MinInjuryDelay) + MinInjuryDelay;
			
			this.panicInvoked = true;
			base.CancelInvoke("ApplyPanic");
			// panicInvoked blocks further scheduling until ApplyPanic or AddHurtedPeople clears
			// it.
			base.Invoke("ApplyPanic", invokeTime);
		}
	}
	
	private void UpdatePanicPostLanding()
	{
		if (!this.checkPostLandigPanic)
			return;
		
		// Linear decay from lastPanicLevel to zero over resetPanicLevelTime: from 14, after 5 of
		// 10 seconds the level is 7. Going down can never raise PanicRed.
		float targetRatioLerp = this.resetPanicLevelElapsedTime / this.resetPanicLevelTime;
		this.PanicLevel = Mathf.RoundToInt(Mathf.Lerp((float)this.lastPanicLevel, 0f, targetRatioLerp));
		
		if (this.panicLevel <= 0)
		{
			this.checkPostLandigPanic = false;
			return;
		}
		
		this.resetPanicLevelElapsedTime += Time.deltaTime;
	}
	
	public void ApplyPanic()
	{
		// Checked again because the level may have dropped during the random delay.
		if (this.panicLevel <= InjuryPanicLevelThreshold)
		{
			this.panicInvoked = false;
			
			return;
		}
		
		int averageHurted = HurtedMap[MissionBuildingController.MainController.MissionSelected.LicenseSet];
		
		// Random.Range with ints excludes the upper bound: for 9 the change is 3, so 6 to 11
		// people are hurt; for 5 it is 1, so 4 or 5; the count is never below 1.
		int changeFactor = System.Math.Max(1, averageHurted / 3);
		int randomFactor = Random.Range(-changeFactor, changeFactor);
		averageHurted = System.Math.Max(1, averageHurted + randomFactor);
		
		// Levels 10 to 15 injure and levels above 15 kill; the two never happen in the same call.
		if (this.panicLevel <= DeathPanicLevelThreshold)
		{
			// Add Hurt and Injured, but no Dead People
			this.AddHurtedPeople(averageHurted, 0, true);
		}
		else // Add Dead People, but no Hurt or Injured People
		{
			this.AddHurtedPeople(0, averageHurted, true);
		}
	}
	
	private void AddHurtedPeople(int injured, int dead, bool isFlying)
	{
		// Increment siffered hurted
		this.injuredPassengers += injured;
		
		// Injuries are capped first to the room left, then deaths to the room left after that.
		// With 30 passengers and 25 injured, adding 8 dead gives only 5.
		if ((this.injuredPassengers + this.deadPassengers) > this.Passengers)
		{
			this.injuredPassengers = this.Passengers - this.deadPassengers;
		}
		
		// Increment siffered killeds
		this.deadPassengers += dead;
		
		if ((this.injuredPassengers + this.deadPassengers) > this.Passengers)
		{
			this.deadPassengers = this.Passengers - this.injuredPassengers;
		}
		
		// Records the totals at the time of the in-flight casualty; casualties added later at
		// landing leave these alone.
		if (isFlying)
		{
			this.FlyInjuredPassengers = this.injuredPassengers;
			this.FlyDeadPassengers = this.deadPassengers;
		}
		
		// Check if all died
		if (this.deadPassengers >= this.Passengers)
		{
			EventUtilities.NotifyAction<ScoreCoordinator, MissionFailedCauseSet>(this.FlightDidFail, this, MissionFailedCauseSet.AllPeopleDead);
		}
		
		// The UI receives the counts asked for, before the caps above are applied.
		Controller.InGameUIController.HurtPassenger(Controller.InGamePanicAudioSource, injured, dead);
		
		// Allows UpdatePanicPreLanding to schedule the next ApplyPanic.
		this.panicInvoked = false;
	}
	
	private void StopPanicCheck(bool startCheckPostLanding)
	{
		base.CancelInvoke("ApplyPanic");
		base.CancelInvoke("StartCheckingPanic");
		
		this.checkStarted = false;
		this.checkPostLandigPanic = startCheckPostLanding;
		// Saves the current level as the starting point of the decay.
		this.lastPanicLevel = this.panicLevel;
	}
	
	private void BeginListeningToGameplayEvents()
	{
		Controller.AirplaneController.GroundDidReach += this.OnAirplaneGrounded;
		
		Controller.EndGamePhaseDidBegin += this.OnEndGamePhaseBegan;
	}
	public void OnAirplaneGrounded(AirplaneController airplane)
	{
		// Runs before StopPanicCheck, so casualties from the landing are added while the panic
		// state is still in place.
		this.CalculateScorePoints();
		
		this.StopPanicCheck(true);
		
		// Speed error does not enable a retry; only roll or pitch error above its total does.
		bool isRetryEnabled = this.RollErrorPoints > RollTotalPoints || this.PitchErrorPoints > PitchTotalPoints;
		
		EventUtilities.NotifyAction<ScoreCoordinator, bool>(this.ScoreCalculated, this, isRetryEnabled);
	}
	
	public void OnEndGamePhaseBegan(GameplayController sender, bool completed, bool isReplay, GameplaySharedConfigs gameplayConfigs)
	{
		// The end phase stops checking without the post-landing decay.
		this.StopPanicCheck(false);
	}
	
	private void EndListeningToGameplayEvents()
	{
		Controller.AirplaneController.GroundDidReach -= this.OnAirplaneGrounded;
		
		Controller.EndGamePhaseDidBegin -= this.OnEndGamePhaseBegan;
	}
}
