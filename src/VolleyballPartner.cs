/*
 * Moves a computer-controlled partner by a series of hops. Each dispatch update predicts where the
 * ball comes down at the partner's height, picks a target x near that point, then runs small
 * physics substeps. On landing, the walk branch launches the next hop toward the target, so motion
 * is a chain of gravity arcs. WantsToJumpAndCan and BigJump are public for other code; Reroll
 * picks a new random offset from the ball.
 */
using UnityEngine;

public class VolleyballPartner : MonoBehaviour {
    public VolleyballGame game;
    public VolleyballBall ball;

    public float minStepDuration = 0.02f;
    public float partnerRadius = 0.3f;
    public float groundHeightForPartner = -1;
    float maxHopVelocityX = 1.65f;
    float maxHopVelocityY = 1;
    float desiredX = 2.0f;
    float displacement = 0.1f;

    bool jumpWanted = false;
    
    public Vector3 velocity = Vector3.zero;
    Vector3 acceleration = new Vector3(0.0f, -9.81f*0.8f, 0.0f);
    bool inHop = false;
    bool inBigJump = false;

    void Awake() {
        Reroll();
    }

    public void DispatchOnUpdate() {
        if (Time.timeScale <= 0.0f || Time.deltaTime <= 0.0f) {
            return;
        }

// simulate ball

        float fallingPointX, ballHeightAtFallingPoint;
        Vector3 ballVelocityAtFallingPoint;

        // The prediction height is the top of the partner (ground plus one diameter); when there
        // is no prediction, desiredX and jumpWanted keep their last values.
        if (ball.FallingPoint(groundHeightForPartner + 2.0f*partnerRadius, out fallingPointX, out ballHeightAtFallingPoint, out ballVelocityAtFallingPoint)) {

            // anticipate wall hit

            if (fallingPointX > game.wallDistance - ball.ballRadius) {
                // Mirrors the overshoot back inside the wall, damped by bounciness: with wall 3,
                // radius 0.2, bounciness 0.5 and a point at 3.2, the limit is 2.8 and the result
                // is 2.8 - 0.4*0.5 = 2.6.
                fallingPointX = game.wallDistance - ball.ballRadius - (fallingPointX - (game.wallDistance - ball.ballRadius)) * ball.wallBounciness;
                ballVelocityAtFallingPoint.x = -ballVelocityAtFallingPoint.x * ball.wallBounciness;
            }

            // anticipate the enemy hitting the ball back
            if (fallingPointX < ball.ballRadius) {
                if (ball.transform.localPosition.x > ball.ballRadius) {
                    fallingPointX = ball.ballRadius - (fallingPointX - ball.ballRadius) * ball.wallBounciness;
                    ballVelocityAtFallingPoint.x = -ballVelocityAtFallingPoint.x * ball.wallBounciness;
                }
            }

            // Stands short of a ball that lands close to the low edge and beyond it otherwise,
            // then leans with the horizontal speed; a jump is wanted for a slow-falling or nearly
            // vertical ball.
            if (fallingPointX > ball.ballRadius && fallingPointX < game.wallDistance - ball.ballRadius) {
                if (fallingPointX < ball.ballRadius + 0.3f) {
                    desiredX = fallingPointX - displacement;
                } else {
                    desiredX = fallingPointX + displacement;
                }

                if (Mathf.Abs(ballVelocityAtFallingPoint.x) > 2.0f) {
                    desiredX = desiredX + ballVelocityAtFallingPoint.x/ballVelocityAtFallingPoint.y * 0.06f;
                }
                
                desiredX += ballVelocityAtFallingPoint.x > 0.0f ? fallingPointX*0.04f : fallingPointX*0.01f;

                jumpWanted = ballVelocityAtFallingPoint.y > -5.8f || Mathf.Abs(ballVelocityAtFallingPoint.x) < 1.0f;
            } else {
                // Outside the playable range, falls back to a golden-ratio point between the two
                // edges, nearer the wall.
                desiredX = 0.618f*(game.wallDistance - ball.ballRadius) + 0.382f*ball.ballRadius;
            }

            if (ballHeightAtFallingPoint > 0.7f) {
                desiredX -= displacement*2;
            }

        }

        // Splits the frame into equal substeps no longer than minStepDuration: a 0.05 s frame with
        // 0.02 gives 3 steps of about 0.0167 s.
        int steps = Mathf.CeilToInt(Time.deltaTime/minStepDuration);
        float dt = Time.deltaTime/steps;
        for (int i = 0; i < steps; ++i) {
            IntegrateAndSatisfyConstraints(dt);
        }
    }

    void IntegrateAndSatisfyConstraints(float dt) {
        
        // apply hop

        if (inHop || inBigJump) {
        
            Vector3 oldVelocity = velocity;
            velocity = velocity + acceleration*dt;
            transform.localPosition = transform.localPosition + (oldVelocity + velocity)*0.5f*dt; // integrate velocity over the gravity arc
            
            // if hit ground, set new desired position

            Vector3 position = transform.localPosition;

            if (position.y <= groundHeightForPartner + partnerRadius && velocity.y < 0.0f) {
                transform.localPosition = new Vector3(transform.localPosition.x, groundHeightForPartner + partnerRadius, transform.localPosition.z);
                velocity = Vector3.zero;
                inHop = inBigJump = false;
            }

        } else { // walk

            float desiredDeltaDistance = desiredX - transform.localPosition.x;

            if (Mathf.Abs(desiredDeltaDistance) > 0.02f) {
                // Horizontal speed that covers the gap in one hop: a hop launched at vy lasts
                // 2*vy/g, so vx = distance*g/(2*vy); 0.5 with g 7.848 and vy 1 gives 1.96, clamped
                // to 1.65.
                float velocityX = Mathf.Clamp(desiredDeltaDistance*-acceleration.y/(2*maxHopVelocityY), -maxHopVelocityX, maxHopVelocityX);
                Hop(new Vector3(velocityX, maxHopVelocityY));
            }
            
        }
    }

    public void Reroll() {
        displacement = 0.02f + Random.value*0.08f;
    }

    public bool WantsToJumpAndCan() {
        // A normal hop counts as a jump; a big jump already under way blocks it.
        return !inBigJump && (jumpWanted || inHop || Mathf.Abs(ball.Velocity().x) > 4.5f);
    }

    public void Hop(Vector3 newVelocity) {
        velocity = newVelocity;
        inHop = true;
    }

    public void BigJump() {
        if (!inBigJump) {
            velocity = new Vector3(0.0f, 3.0f, 0.0f);
            inHop = false;
            inBigJump = true;
        }
    }
}
