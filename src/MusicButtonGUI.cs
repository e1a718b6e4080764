/*
 * Toggles the saved music volume between off and full, notifies any listener and saves, while
 * fading a circle mesh to show the current state.
 */
using UnityEngine;

public class MusicButtonGUI : FunctionButtonGUI
{
    public MeshFilter circleMF;
    private float progress = 0.3f;

    protected override void ResetGraphics()
    {
        base.ResetGraphics();

        // Reset snaps straight to the muted look whatever the volume is; Update then eases it
        // toward the real state.
        progress = 0.3f;

        if (circleMF != null)
        {
            GeometryUtils.ChangeMeshColor(circleMF.mesh, GeometryUtils.ColorChannel.ALPHA, 0.3f);
        }
    }

    protected override void DoAction()
    {
        AnalyticsManager.Action("click music");

        // Any volume at or below 0 counts as off, so a tap sets it to 1; any positive value, even
        // a partial one, is set to 0.
        if (SaveManager.GetCurrentSlot().settings.musicVolume <= 0.0f)
        {
            SaveManager.GetCurrentSlot().settings.musicVolume = 1.0f;
        }
        else
        {
            SaveManager.GetCurrentSlot().settings.musicVolume = 0.0f;
        }

        if (SaveManager.onMasterMusicVolumeChanged != null)
        {
            SaveManager.onMasterMusicVolumeChanged();
        }

        SaveManager.Save();

        base.DoAction();
    }

    protected override void Update()
    {
        base.Update();

        if (SaveManager.GetCurrentSlot().settings.musicVolume <= 0.0f)
        {
            // Moves progress 10 × deltaTime of the way toward 0.3 when muted or 1 when playing;
            // e.g. from 0.3 with deltaTime 0.016 it reaches about 0.41 after one frame.
            progress += (0.3f - progress) * MenuCameraGUI.deltaTime * 10;
        }
        else
        {
            progress += (1.0f - progress) * MenuCameraGUI.deltaTime * 10;
        }

        if (circleMF != null)
        {
            GeometryUtils.ChangeMeshColor(circleMF.mesh, GeometryUtils.ColorChannel.ALPHA, progress);
        }
    }
}
