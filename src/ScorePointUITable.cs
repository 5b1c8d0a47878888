/*
 * Reveals six score report rows one at a time, sliding the table up before each row after the
 * first, and announces each row's points and the end of the sequence. CommitReports starts the
 * next row. When that row raises DidMoveIn, OnReportMovedIn reports its points and schedules the
 * next CommitReports after 0.2 seconds, so the chain runs until commitCount reaches the list size.
 * ResetReports and StopBehaviour cancel the pending call, put the table back at its start position
 * and unsubscribe. SetupFinalViewImmediatly lays out every row at once and enables dragging.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScorePointUITable : MonoBehaviour
{
	#region Config
	[SerializeField] private UIScrollView reportScrollView;
	[SerializeField] private UITable reportTable;
	[SerializeField] private UIDragScrollView tableDraggable;
	[SerializeField] private BoxCollider tableCollider;
	[SerializeField] private UIWidget scrollContainer;
	[SerializeField] private ScorePointUIReport safePassengersUI;
	[SerializeField] private ScorePointUIReport hurtedPassengersUI;
	[SerializeField] private ScorePointUIReport deadPassengersUI;
	[SerializeField] private ScorePointUIReport speedUI;
	[SerializeField] private ScorePointUIReport pitchUI;
	[SerializeField] private ScorePointUIReport rollUI;

	[SerializeField] private Vector3 tableStartPosition;
	#endregion

	#region Properties
	public UIScrollView ReportScrollView { get { return reportScrollView; } }
	public UITable ReportTable { get { return reportTable; } }

	public UIDragScrollView TableDraggable { get { return tableDraggable; } }
	public BoxCollider TableCollider { get { return tableCollider; } }
	public UIWidget ScrollContainer { get { return scrollContainer; } }

	public ScorePointUIReport SafePassengersUI { get { return safePassengersUI; } }
	public ScorePointUIReport HurtedPassengersUI { get { return hurtedPassengersUI; } }
	public ScorePointUIReport DeadPassengersUI { get { return deadPassengersUI; } }
	public ScorePointUIReport SpeedUI { get { return speedUI; } }
	public ScorePointUIReport PitchUI { get { return pitchUI; } }
	public ScorePointUIReport RollUI { get { return rollUI; } }

	public Vector3 TableStartPosition { get { return tableStartPosition; } }

	private List<ScorePointUIReport> reports;
	/// <summary>
	/// Built once on first use, and the order of the adds is the reveal order, with roll before
	/// pitch; commitCount indexes into this list.
	/// </summary>
	private List<ScorePointUIReport> Reports
	{
		get
		{
			if (reports == null)
			{
				reports = new List<ScorePointUIReport>();

				reports.Add(safePassengersUI);
				reports.Add(hurtedPassengersUI);
				reports.Add(deadPassengersUI);

				reports.Add(speedUI);
				reports.Add(rollUI);
				reports.Add(pitchUI);
			}

			return reports;
		}
	}

	public event Action<ScorePointUITable> CommitDidComplete;
	public event Action<ScorePointUITable, int> ScorePointsDidReported;
	#endregion

	#region Behaviour
	public void ResetReports()
	{
		CancelInvoke("CommitReports");

		TableDraggable.enabled = false;
		TableCollider.enabled = false;

		ReportScrollView.ResetPosition();
		ReportTable.transform.localPosition = TableStartPosition;
		commitCount = 0;

		foreach (var report in Reports)
		{
			report.DidMoveIn -= OnReportMovedIn;
			report.ResetBehaviour();
		}
	}

	public void StopBehaviour()
	{
		CancelInvoke("CommitReports");

		TableDraggable.enabled = false;
		TableCollider.enabled = false;

		ReportScrollView.ResetPosition();
		ReportTable.transform.localPosition = TableStartPosition;
		commitCount = 0;

		foreach (var report in Reports)
		{
			report.DidMoveIn -= OnReportMovedIn;
			report.StopBehaviour();
		}
	}

	/// <summary>
	/// Index of the next row to reveal, which is also the count of rows already started.
	/// </summary>
	private int commitCount = 0;
	public void CommitReports()
	{
		// Ends the chain once every row has started.
		if ((commitCount >= Reports.Count) || (commitCount < 0))
		{
			return;
		}

		var report = Reports[commitCount];

		// Must run before the increment: MoveUpTable reads Reports[commitCount] and uses
		// Clamp01(commitCount), which is 0 for the first row, so that row does not move the table.
		MoveUpTable();
		++commitCount;

		report.DidMoveIn += OnReportMovedIn;
		report.StartReportBehaviour(0.2f);
	}

	void MoveUpTable()
	{
		var position = ReportTable.GetComponent<TweenPosition>();
		var report = Reports[commitCount];
		
		position.duration = 0.5f;

		position.from = ReportTable.transform.localPosition;
		// The step is the current row's height plus a 10-unit gap, for example a 40-high row moves
		// the table 50 units up; since the tween starts from the current position, the steps add
		// up.
		var newPosition = ReportTable.transform.localPosition + ReportTable.transform.up *
			(report.Widget.localSize.y + 10) * Mathf.Clamp01(commitCount);
		position.to = newPosition;

		position.ResetToBeginning();
		position.PlayForward();
	}

	public void SetupFinalViewImmediatly()
	{
		for (int idx = 0; idx < Reports.Count; ++idx)
		{
			var report = Reports[idx];
			report.SetupFinalViewImmediatly();

			// Same step rule as MoveUpTable, applied instantly; the first row adds nothing.
			var step = (report.Widget.localSize.y + 10) * Mathf.Clamp01(idx);
			StepUpTableImmediatly(step);
		}

		TableDraggable.enabled = true;
		TableCollider.enabled = true;
		ScrollContainer.enabled = true;
	}

	public void StepUpTableImmediatly(float step)
	{
		var position = ReportTable.GetComponent<TweenPosition>();
		position.transform.localPosition = ReportTable.transform.localPosition + ReportTable.transform.up * step;
	}
	#endregion

	#region Listeners
	public void OnReportMovedIn(ScorePointUIReport sender)
	{
		// Unsubscribing here means a row that moves in again does not restart the chain.
		sender.DidMoveIn -= OnReportMovedIn;

		var points = sender.PointsLabel.text;
		int intPoints = 0;
		// Label text that is not a number skips the points event, but the chain still continues.
		if (Int32.TryParse(points, out intPoints))
		{
			EventUtilities.NotifyAction(ScorePointsDidReported, this, intPoints);
		}

		// commitCount was already increased in CommitReports, so it equals the count once the last
		// row has started.
		if (commitCount >= Reports.Count)
		{
			EventUtilities.NotifyAction(CommitDidComplete, this);
			return;
		}

		var delay = 0.2f;
		// Cancelling first keeps at most one pending CommitReports call.
		CancelInvoke("CommitReports");
		Invoke("CommitReports", delay);
	}
	#endregion
}
