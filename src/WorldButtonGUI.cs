/*
 * Links a world button to a range of checkpoint items in a scrolling menu. Awake finds, among the
 * scroller's CheckpointItemGUI children, this world's first item and either the next world's first
 * item or, for the final level, this world's last item. Update turns both into scroll positions;
 * while the scroll lies in that range it lights the dot and shows the bone counter, and otherwise
 * it dims the dot. A click scrolls to the world's first item.
 */
using UnityEngine;

public class WorldButtonGUI : FunctionButtonGUI
{
    public ScrollContentGUI scroller;
    public int worldIndex;

    public MeshFilter dotMF;
    public GameObject boneCounter;

    private CheckpointItemGUI firstWorldItem, lastWorldItem;

    private float dotAlpha;

    protected override void Awake()
    {
        base.Awake();

        CheckpointItemGUI[] items = scroller.GetComponentsInChildren<CheckpointItemGUI>(true);

        System.Collections.Generic.List<LevelData> internalLevelData = GameData.data.Internal_LevelData;
        // Both indices are clamped to the level list, so for the last world the future index
        // equals the current one; e.g. with 8 levels and worldIndex 7 both are 7.
        int worldLevelIndex = Mathf.Clamp(worldIndex, 0, internalLevelData.Count - 1);
        int futureLevelIndex = Mathf.Clamp(worldIndex + 1, 0, internalLevelData.Count - 1);
        LevelData worldLevelData = internalLevelData[worldLevelIndex];
        LevelData futureLevelData = internalLevelData[futureLevelIndex];

        if (worldLevelData != null && items != null)
        {
            CheckPointData[] checkPoints, futureCheckPoints;

            if (worldLevelIndex != futureLevelIndex)
            {
                checkPoints = GameData.data.checkPointManager.GetItemsByLevel(worldLevelData.UID);
                futureCheckPoints = GameData.data.checkPointManager.GetItemsByLevel(futureLevelData.UID);
            }
            else
            {
                // One level covers both ends, so the same array serves as both.
                checkPoints = futureCheckPoints = GameData.data.checkPointManager.GetItemsByLevel(worldLevelData.UID);
            }

			// If either side has no checkpoints, the first and last items stay unset.
			if (checkPoints != null && futureCheckPoints != null && checkPoints.Length > 0 && futureCheckPoints.Length > 0)
            {
                int firstItemUID, lastItemUID;

                // The range runs from this world's first checkpoint up to the next world's first
                // one; for the last world it ends on its own last checkpoint.
                if (worldLevelIndex != futureLevelIndex)
                {
                    firstItemUID = checkPoints[0].UID;
                    lastItemUID = futureCheckPoints[0].UID;
                }
                else
                {
                    firstItemUID = checkPoints[0].UID;
                    lastItemUID = futureCheckPoints[futureCheckPoints.Length - 1].UID;
                }

                // Matches by UID; if several items share a UID, the last match wins.
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i].UID == firstItemUID)
                    {
                        firstWorldItem = items[i];
                    }

                    if (items[i].UID == lastItemUID)
                    {
                        lastWorldItem = items[i];
                    }
                }

                // Falls back to the first and last items in child order when no UID matches.
                if (firstWorldItem == null)
                {
                    firstWorldItem = items[0];
                }

                if (lastWorldItem == null)
                {
                    lastWorldItem = items[items.Length - 1];
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // The 10× factor makes the dot close about 10 × deltaTime of its gap to the target alpha
        // each frame.
        float deltaTime = MenuCameraGUI.deltaTime * 10;

        if (scroller != null)
        {
            float position = scroller.GetScrollingPosition();
            // Item positions are taken in the foreground's local space and divided by the negative
            // foreground speed to give scroll positions, the same conversion DoAction uses.
            Vector3 firstWorldPosition = scroller.foreground.transform.InverseTransformPoint(firstWorldItem.transform.position);
            Vector3 lastWorldPosition = scroller.foreground.transform.InverseTransformPoint(lastWorldItem.transform.position);
            bool currentWorldActive = false;

            // Index 0 or below checks only the upper bound and 7 or above only the lower one, so
            // scrolling past either end keeps those worlds active.
            if (worldIndex <= 0)
            {
                currentWorldActive = position < lastWorldPosition.x / -scroller.foregroundScrollingSpeed;
            }
            else if (worldIndex >= 7)
            {
                currentWorldActive = position >= firstWorldPosition.x / -scroller.foregroundScrollingSpeed;
            }
            else
            {
                currentWorldActive = position >= firstWorldPosition.x / -scroller.foregroundScrollingSpeed && position < lastWorldPosition.x / -scroller.foregroundScrollingSpeed;
            }

            if (currentWorldActive)
            {
                // The active dot fades up to full alpha and the inactive one down to 0.3; the bone
                // counter switches at once.
                dotAlpha = Mathf.Lerp(dotAlpha, 1.0f, deltaTime);

                ShowBoneCounter(true);
            }
            else
            {
                dotAlpha = Mathf.Lerp(dotAlpha, 0.3f, deltaTime);

                ShowBoneCounter(false);
            }

            if (dotMF != null)
            {
                GeometryUtils.ChangeMeshColor(dotMF.mesh, GeometryUtils.ColorChannel.ALPHA, dotAlpha);
            }
        }
    }

    protected void ShowBoneCounter(bool visible)
    {
        if (boneCounter != null)
        {
            // SetActive is called every frame whatever the current state.
            boneCounter.SetActive(visible);
        }
    }

    protected override void DoAction()
    {
        if (firstWorldItem != null)
        {
            Vector3 itemPosition = scroller.foreground.transform.InverseTransformPoint(firstWorldItem.transform.position);
            // The 0.0001 offset puts the target just past the boundary, so rounding cannot leave
            // it on the previous world's side of the >= / < split in Update.
            scroller.ScrollToPosition((itemPosition.x / -scroller.foregroundScrollingSpeed) + 0.0001f);
        }

        base.DoAction();
    }
}
