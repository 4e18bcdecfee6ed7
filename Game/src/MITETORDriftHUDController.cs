/*
 * Drives the drift HUD for the car this component is attached to. Each LateUpdate it reads this
 * car's lap results from MITETORDriftRace, turns the speed needle and writes rounded speed, angle
 * and style scores. While a drift is attached, it also shows a clip score and tilts the angle
 * graphic. DriftComplete and DriftFail arrive by SendMessage from MITETORDriftController on the
 * same GameObject and animate the graphics.
 */
using Impossible;
using Impossible.Engine;
using UnityEngine;

public class MITETORDriftHUDController : MonoBehaviour
{
	// Fields
	private MITETORDriftHUD hud;
	private MITETORDriftRace race;
	private MITETORDriftController driftController;
	public float speedometerScale = 280f;


	// Methods
	public void Awake()
	{
		this.hud = Objects.FindRequiredObject<MITETORDriftHUD>();
		this.race = Objects.FindRequiredObject<MITETORDriftRace>();
	}

	public void Start()
	{
		this.driftController = base.GetComponent<MITETORDriftController>();
	}

	public void OnEnable()
	{
		// Restores colours that DriftFailDisplay may have tweened; hud is already set because
		// Awake runs before OnEnable.
		this.hud.speedometerGraphic.renderer.material.color = Color.grey;
		this.hud.speedScoreLabel.renderer.material.color = Color.white;
		this.hud.angleGraphic.renderer.material.color = Color.grey;
		this.hud.angleScoreLabel.renderer.material.color = Color.white;
	}

	public void OnDisable()
	{
	}
	public void LateUpdate()
	{
		MITETORDriftRace.Results.Lap lap = this.race.FindCompetitorLapResults(this.driftController);
		// Without a lap result, nothing is drawn this frame.
		if(lap == null )
			return;
		// The needle shows rounded mph over speedometerScale as a fraction of a full turn: 70 mph
		// with a scale of 280 gives 90 degrees.
		float speedAngle = (Mathf.RoundToInt(Maths.MPSToMPH(base.rigidbody.velocity.magnitude))/this.speedometerScale)*360;
		this.hud.speedGraphic.localEulerAngles = this.hud.speedGraphic.localEulerAngles.WithZ(speedAngle);
		this.hud.speedScoreLabel.text = Mathf.RoundToInt((float)lap.SpeedScore).ToString();
		this.hud.angleScoreLabel.text = Mathf.RoundToInt((float)lap.AngleScore).ToString();
		this.hud.styleScoreLabel.text = Mathf.RoundToInt((float)lap.StyleScore).ToString();
		if (this.driftController.Attached)
		{

            int clipsIndex = -1;
            // Picks the first clipping point in array order that lies within twice
            // clipScoreDistMax of the car's bounds, which is not necessarily the closest one.
            for (int pointIndex = 0; pointIndex < this.driftController.AttachedTurn.clippingPoints.Length; pointIndex++)
            {
                Transform clippingPoint = this.driftController.AttachedTurn.clippingPoints[pointIndex];
                float distance = Vector3.Distance(base.rigidbody.ClosestPointOnBounds(clippingPoint.position), clippingPoint.position);
                if (distance < (this.race.clipScoreDistMax * 2))
                {
                    clipsIndex = pointIndex;
                    break;
                }
            }

			if (clipsIndex != -1)
			{
			    // The clip index addresses that turn's ClipScores in this lap, with the turn found
			    // by its index in the race.
			    this.hud.clipsScoreLabel.text = lap.turns[this.race.FindTurnIndex(this.driftController.AttachedTurn)].ClipScores[clipsIndex].ToString();
                this.hud.clipsScoreLabel.gameObject.active = true;
                this.hud.clipsGraphic.gameObject.active = true;
            }
            else
            {
                this.hud.clipsScoreLabel.gameObject.active = false;
                this.hud.clipsGraphic.gameObject.active = false;
            }
		}
        else
        {
            this.hud.clipsScoreLabel.text = "0";
            this.hud.clipsScoreLabel.gameObject.active = false;
            this.hud.clipsGraphic.gameObject.active = false;
            this.hud.angleGraphic.transform.eulerAngles = this.hud.angleGraphic.transform.eulerAngles.WithZ(0);
        }

		if (this.driftController.Attached)
		{
			// Uses the signed drift angle, which is negative when the car points to the anchor's
			// left.
			this.hud.angleGraphic.transform.localEulerAngles = this.hud.angleGraphic.transform.localEulerAngles.WithZ(this.driftController.DriftAngle * this.driftController.DriftDirection);
		}
	}

	private void DriftComplete()
	{
		// Rotates the angle graphic back to zero over half a second.
		iTweenExtensions.RotateTo(this.hud.angleGraphic.gameObject, hud.angleGraphic.eulerAngles.WithZ(0), 0.5f, 0f, EaseType.easeInOutQuad);
	}

	private void DriftFail(string reason)
	{
		// Stops tweens still running on the angle items, so the fail animation starts from their
		// current state.
		iTween.Stop(this.hud.angleGraphic.gameObject);
		iTween.Stop(this.hud.angleScoreLabel.gameObject);
        switch (reason)
        {
            case "angle":
                this.DriftFailDisplay(this.hud.angleGraphic.gameObject, this.hud.angleScoreLabel.gameObject);
                iTweenExtensions.RotateTo(this.hud.angleGraphic.gameObject, hud.angleGraphic.eulerAngles.WithZ(0), 0.5f, 0f, EaseType.easeOutBounce);
                break;

            case "speed":
                this.DriftFailDisplay(this.hud.speedometerGraphic.gameObject, this.hud.speedScoreLabel.gameObject);
                break;

            case "collision":
            // Collisions and the empty reason used on disable show no effect.
            case "":
                break;
        }
    }

	/// <summary>
	/// Tweens both objects to red over 0.5 s, then back to the colours read at call time after a
	/// 0.5 s delay.
	/// </summary>
	private void DriftFailDisplay(GameObject graphic, GameObject label)
	{
		iTweenExtensions.ColorTo(graphic, Color.red, 0.5f, 0f);
		iTweenExtensions.ColorTo(label, Color.red, 0.5f, 0f);
		iTweenExtensions.ColorTo(graphic, graphic.renderer.material.color, 0.5f, 0.5f);
		iTweenExtensions.ColorTo(label, label.renderer.material.color, 0.5f, 0.5f);
	}
}
