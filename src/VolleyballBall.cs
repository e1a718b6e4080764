/*
 * Simulates the volleyball's flight and collisions whenever DispatchOnUpdate is called, splitting
 * the frame into substeps no longer than minStepDuration. While waiting, the ball hovers beside
 * the partner until the player touches it. After that, gravity moves it, and each substep resolves
 * contacts with the player, partner, ground, walls and net through Bounce. The shared game tracks
 * whose turn it is in playersTurn, counts the player's returns and is reset after the ball hits
 * the ground. FallingPoint predicts where the ball will cross a given height.
 */
using UnityEngine;
using System.Collections;

public class VolleyballBall : MonoBehaviour {
	
	public VolleyballGame game;
	GameObject player;
	public VolleyballPartner partner;
	/// <summary>
	/// True while the ball is held for a serve; IntegrateAndSatisfyConstraints then skips the
	/// physics.
	/// </summary>
	bool waiting = false;
	Vector3 velocity;
	/// <summary>
	/// Makes ground contacts during the one-second delay start only one reset, and stops bounces
	/// from being counted meanwhile.
	/// </summary>
	bool waitingForReset = false;
	
	public Vector3 Velocity(){ return velocity; }
	
	// Newton's laws - matching real world values
	Vector3 acceleration = new Vector3(0.0f, -9.81f, 0.0f);
	public float timeScale = 0.6f;
	public float velocityLimit = 7.0f;
	
	// Simulation
	public float minStepDuration = 0.02f;
	
	// Serve
	public Vector3 initialBallPosition = new Vector3(-2.0f, 0.0f);
	
	// Constraints
	public float ballRadius = 0.15f;
	public float playerRadius = 0.3f;
	public float playerBounciness = 0.9f;
	public float playerServeBounciness = 1.8f;
	public float partnerBounciness = 0.95f;
	public float groundBounciness = 0.7f;
	public float wallBounciness = 0.95f;
	public float netBounciness = 0.5f;
	
	void  Awake (){
		player = CheckPointManager.player;
		Reset();
	}
	/// <summary>
	/// Passing false keeps the game's state; Awake and ResetAfterAWhile use the default.
	/// </summary>
	public void Reset(bool resetGame = true){
		waiting = true;
		transform.position = partner.transform.position + initialBallPosition;
		velocity = Vector3.zero;
		if (resetGame)
			game.Reset();
		SetVisible(true);
	}
	public void SetVisible(bool visible){
		gameObject.SetActive(visible);
	}		
	IEnumerator  ResetAfterAWhile (){
		if (!waitingForReset){
			waitingForReset = true;
			yield return new WaitForSeconds(1.0f);
			Reset();
			waitingForReset = false;
			// The serve starts right after the reset, so this ball does not wait for the player's
			// touch.
			doFirstServe();
		}
	}
	IEnumerator  CompleteAfterAWhile (){
		if (game.IsSolved())
		{
			yield return new  WaitForSeconds(1.0f);
			game.GameSolved();
		}
	}
	public void  DispatchOnUpdate (){
		
		player = CheckPointManager.player;
		
		if (player == null || Time.timeScale <= 0.0f || Time.deltaTime <= 0.0f)
		return;
		
		// Example: a deltaTime of 0.05 with minStepDuration 0.02 gives 3 steps of about 0.0167 s
		// each, so no substep exceeds the limit.
		int steps = Mathf.CeilToInt(Time.deltaTime / minStepDuration);
		float stepDuration = Time.deltaTime / steps;
		for (int i = 0; i < steps; ++i)
		IntegrateAndSatisfyConstraints(stepDuration);
	}
	
	bool  Bounce ( Vector3 contactNormal , Vector3 objectVelocity, float bounciness) {
		// The normal need not have unit length; dividing by sqrMagnitude below compensates.
		// Example: normal (0,2,0), relative velocity (0,-3,0), bounciness 0.7 gives -6, then a
		// velocity change of (0,5.1,0), so the ball leaves at 2.1, which is 0.7 × 3.
		float restitutionImpulse = Vector3.Dot(velocity - objectVelocity, contactNormal);
		// The objects already are separating.
		if (restitutionImpulse > 0.0f)
		{
			return false;
		}
		// Bounce!
		velocity += contactNormal * (restitutionImpulse * -(1.0f + bounciness) / contactNormal.sqrMagnitude);
		// Keeps the ball in the plane of play.
		velocity.z = 0.0f;
		if (game != null && game.audioBounce != null) game.audioBounce.Play();
		return true;
	}
	
	// changes ball to travel toward player
	public void doFirstServe(){
		waiting = false;
		game.playersTurn = false;
	}
	
	
	void  IntegrateAndSatisfyConstraints ( float dt  ) {
		if (waiting){
			transform.position = partner.transform.position + new Vector3(Mathf.Sin(Time.time) * 0.05f, Mathf.Sin(Time.time * 1.618034f) * 0.05f, 0.0f) + initialBallPosition;
			if (Vector3.Distance(transform.position, player.transform.position) < (playerRadius + ballRadius) &&
			    Bounce            (transform.position - player.transform.position, player.transform.rigidbody.velocity, playerServeBounciness)){
				game.playersTurn = false;
				waiting = false;
			}
			return;
		}
		
		// Verlet integration
		Vector3 prevVelocity = velocity;
		velocity += acceleration * dt * timeScale;
		// The position advances by the mean of the old and new velocity, which is exact under
		// constant gravity; timeScale slows both.
		transform.localPosition += (prevVelocity + velocity) * 0.5f * dt * timeScale;
		
		// constraints
		if (Vector3.Distance(transform.position, player.transform.position) < (playerRadius+ballRadius) &&
		    Bounce            (transform.position - player.transform.position, player.transform.rigidbody.velocity, playerBounciness)){
			// A touch only counts while playersTurn is set. Clearing it below means repeated
			// touches before the partner returns the ball add nothing.
			if ( !waitingForReset &&
			    !game.IsSolved() &&
			    game.playersTurn)//this means it's the player's turn
			{
				// add a bounce
				game.AddBounce();
				// check if solved
				game.CheckIfSolved();
				if (game.IsSolved())
				StartCoroutine(CompleteAfterAWhile());
			}
			game.playersTurn = false;
		}
		// The jump radius is wider than the bounce radius, so the partner can jump before contact.
		if (Vector3.Distance(transform.position, partner.transform.position) < (partner.partnerRadius + ballRadius * 1.5f) &&
		    partner.WantsToJumpAndCan()){
			if (game != null && game.audioJump != null) game.audioJump.Play();
			partner.BigJump();
		}
		if (Vector3.Distance(transform.position, partner.transform.position) < (partner.partnerRadius + ballRadius) &&
		    Bounce            (transform.position - partner.transform.position, partner.velocity, partnerBounciness)){
			partner.Reroll();
			// A return by the partner makes the player's next touch count.
			game.playersTurn = true;
		}
		// Once the game is solved, the ground neither bounces the ball nor triggers a reset.
		if (transform.localPosition.y < game.groundHeight + ballRadius
		    && !game.IsSolved()
		    && Bounce            (Vector3.up, Vector3.zero, groundBounciness))
		{
			if (game != null && game.audioFail != null) game.audioFail.Play();
			StartCoroutine(ResetAfterAWhile());
		}
		// The walls sit at ±wallDistance. The net is a vertical segment at x = 0 that reaches up
		// to netTopHeight.
		if (transform.localPosition.x < -game.wallDistance + ballRadius)
		Bounce (Vector3.right, Vector3.zero, wallBounciness);
		else if (transform.localPosition.x > game.wallDistance - ballRadius)
		Bounce (Vector3.left, Vector3.zero, wallBounciness);
		else if (Mathf.Abs(transform.localPosition.x) < ballRadius)
		if (transform.localPosition.y < game.netTopHeight + ballRadius){
			// Below the top, the ball is pushed back to its own side. Near the top, it bounces off
			// the tip point along the line from that point.
			if (transform.localPosition.y < game.netTopHeight)
				Bounce (transform.localPosition.x < 0.0f ? Vector3.left : Vector3.right, Vector3.zero, netBounciness);
			else if (Vector3.Distance(transform.localPosition, new Vector3(0.0f, game.netTopHeight, 0.0f)) < ballRadius)
				Bounce (transform.localPosition - new Vector3(0.0f, game.netTopHeight, 0.0f), Vector3.zero, netBounciness);
		}

		// limit velocity
		if (velocity.magnitude > velocityLimit){
			// Clamps the speed to velocityLimit and keeps the direction.
			velocity.Normalize ();
			velocity *= velocityLimit;
		}
	}
	
	/// <summary>
	/// Solves y0 + vy·t + ½g·t² = y for t and takes the later root, which is the descending
	/// crossing. It returns false unless solveQuadratic yields two roots. outX assumes a constant
	/// horizontal velocity.
	/// </summary>
	public bool FallingPoint(float y, out float outX, out float outT, out Vector3 outVelocity){
		float a = 0.5f * acceleration.y;
		float b = velocity.y;
		float[] t = MyMath.solveQuadratic(a, b, transform.localPosition.y - y);
		if (t.Length != 2){
			outX = outT = 0.0f;
			outVelocity = Vector3.zero;
			return false;
		}
		outT = Mathf.Max(t[0], t[1]);
		outX = velocity.x * outT + transform.localPosition.x;
		outVelocity = (velocity + acceleration * outT);
		return true;
	}	
}
