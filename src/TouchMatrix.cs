/*
 * Turns a touchable box into a grid of diode cells. The first cell a finger presses sets a paint
 * mode: on if that cell was off, off if it was on. Dragging the same finger then sets each cell it
 * crosses to that mode. The diode states are compared with reseni after each press and on release.
 * A match marks the grid solved and starts effect, and effectStart clears the diodes and resets
 * the effects.
 */
using UnityEngine;

public class TouchMatrix : ResetterBase {
    public int gridSize = 3;
    public EffectMeshChange[] diods;
    public BoxCollider collisionBox;
    public bool solved = false;
    public EffectBase[] effect;
    public bool[] reseni;
    public EffectAudio audioButton;
    /// <summary>
    /// -1 when no drag is active; only moves from this finger paint cells.
    /// </summary>
    private int fingerIndex = -1;
    /// <summary>
    /// The paint mode chosen on finger down: true means cells are being switched on.
    /// </summary>
    private bool turnDiodOn = false;

    public virtual void Awake() {
        FingerGestures.OnFingerDown += onFingerDown;
        FingerGestures.OnFingerMove += onFingerMove;
        FingerGestures.OnFingerUp += onFingerUp;

        // With no solution given, all cells are expected off.
        if (reseni == null) {
            reseni = new bool[gridSize * gridSize];
        }
    }

    public virtual void OnDestroy() {
        FingerGestures.OnFingerDown -= onFingerDown;
        FingerGestures.OnFingerMove -= onFingerMove;
        FingerGestures.OnFingerUp -= onFingerUp;
    }

    protected virtual void onFingerDown(int finger, Vector2 coords) {
        RaycastHit hit;
        if (!solved && enabled && CameraManager.raycast(coords, out hit)) {
            if (gameObject == hit.collider.gameObject) {

                fingerIndex = finger;
                // The hit is made relative to the box center and divided by the scaled box size,
                // giving roughly -0.5 to 0.5. Adding 0.5 and scaling by gridSize gives the cell,
                // with y negated so row 0 is at the top. For gridSize 3, x 0.2 gives floor(0.7 ×
                // 3) = column 2, and y 0.4 gives floor(0.1 × 3) = row 0.
                Vector3 relativeHitPoint = hit.point - collisionBox.transform.position - collisionBox.center;
                Vector2 coordsInPERCENTS = new Vector2(relativeHitPoint.x, relativeHitPoint.y);
                coordsInPERCENTS.x /= collisionBox.size.x * collisionBox.transform.localScale.x;
                coordsInPERCENTS.y /= collisionBox.size.y * collisionBox.transform.localScale.y;

                int xIndex = (int)Mathf.Floor((coordsInPERCENTS.x + 0.5f) * gridSize);
                int yIndex = (int)Mathf.Floor((-coordsInPERCENTS.y + 0.5f) * gridSize);
                Debug.Log("hit: " + name + " coords: " + xIndex + " " + yIndex);
                if (GetDiod(xIndex, yIndex).curIndex == 0) {
                    turnDiodOn = true;
                } else {
                    turnDiodOn = false;
                }
                switchDiod(xIndex, yIndex);

                checkSolution();
            }
        }
    }

    protected virtual void onFingerMove(int finger, Vector2 coords) {
        RaycastHit hit;
        if (!solved && fingerIndex == finger && enabled && CameraManager.raycast(coords, out hit)) {
            if (gameObject == hit.collider.gameObject) {
                Vector3 relativeHitPoint = hit.point - collisionBox.transform.position - collisionBox.center;
                Vector2 coordsInPERCENTS = new Vector2(relativeHitPoint.x, relativeHitPoint.y);
                coordsInPERCENTS.x /= collisionBox.size.x * collisionBox.transform.localScale.x;
                coordsInPERCENTS.y /= collisionBox.size.y * collisionBox.transform.localScale.y;

                int xIndex = (int)Mathf.Floor((coordsInPERCENTS.x + 0.5f) * gridSize);
                int yIndex = (int)Mathf.Floor((-coordsInPERCENTS.y + 0.5f) * gridSize);

                int actualDiodIndex = GetDiod(xIndex, yIndex).curIndex;

                // Switches only cells whose state differs from the paint mode, so crossing a cell
                // twice does not toggle it back.
                if ((actualDiodIndex == 1 && !turnDiodOn) || (actualDiodIndex == 0 && turnDiodOn))
                    switchDiod(xIndex, yIndex);
            }
        }
    }

    protected virtual void onFingerUp(int finger, Vector2 fingerPos, float timeHeldDown) {
        if (!solved && fingerIndex == finger) {
            checkSolution();
            fingerIndex = -1;
        }
    }

    /// <summary>
    /// Returns at the first diode whose state differs from reseni at the same index; reseni must be
    /// at least as long as diods.
    /// </summary>
    public void checkSolution() {
            for (int i = 0; i < diods.Length; i++) {
                if ((diods[i].getCurrentIndex() == 1 && reseni[i] == false) || (diods[i].getCurrentIndex() == 0 && reseni[i] == true)) {
                    return;
                }
            }
            solved = true;
            foreach (EffectBase e in effect) {
                e.effectStart();
            }
    }

    /// <summary>
    /// Row-major index y × gridSize + x, clamped to the array ends, so a hit just past the last
    /// cell maps to the last diode.
    /// </summary>
    public EffectMeshChange GetDiod(int x, int y) {
        return diods[Mathf.Clamp(y * gridSize + x, 0, diods.Length - 1)];
    }

    public void switchDiod(int x, int y) {
        diods[Mathf.Clamp(y * gridSize + x, 0, diods.Length - 1)].effectStart();
        if (audioButton != null) {
            audioButton.Play();
        }
    }

    public override void effectStart() {
        callOnEffectStarted();
        solved = false;
        foreach (EffectMeshChange emc in diods) {
            emc.setTo0();
        }
        foreach (EffectBase eb in effect) {
            eb.effectReset();
        }
        callOnEffectFinished();
    }
}
