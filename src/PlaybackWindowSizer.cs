/*
 * When running in the editor, this draws a small box and a size label just inside the bottom-right
 * corner of each listed resolution, so the markers line up with a game view of that size. It also
 * shows the current screen size at the top left.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PlaybackWindowSizer : MonoBehaviour
{
    // A list of popular resolutions that can be used as a reference guide.
    static KeyValuePair<int, int>[] resolutions = new KeyValuePair<int, int>[] {
        new KeyValuePair<int, int>(320, 240),
        new KeyValuePair<int, int>(400, 240),
        new KeyValuePair<int, int>(800, 480),
        new KeyValuePair<int, int>(854, 480),
        new KeyValuePair<int, int>(960, 540),           // qHD
        new KeyValuePair<int, int>(1024, 600),          // WSVGA
        new KeyValuePair<int, int>(800, 600),
        new KeyValuePair<int, int>(1200, 800),
        new KeyValuePair<int, int>(1200, 800),
        new KeyValuePair<int, int>(1024, 768),          // iPad
        new KeyValuePair<int, int>(960, 640)            // iPhone 4
    };

    void OnGUI()
    {
        // Builds return here, so they draw nothing.
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
            return;

        GUIStyle rightAlignedStyle = new GUIStyle();
        rightAlignedStyle.alignment = TextAnchor.LowerRight;

        foreach (KeyValuePair<int, int> kvp in resolutions)
        {
            // For 800x480 this area is Rect(745,465,50,15), ending 5 pixels left of x=800 and at
            // y=480.
            GUILayout.BeginArea(new Rect(kvp.Key - 55, kvp.Value - 15, 50, 15));
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label(kvp.Key + "x" + kvp.Value, rightAlignedStyle, GUILayout.ExpandHeight(true));
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            // For 800x480 the box spans 793–798 by 473–478, just inside that corner.
            GUI.Box(new Rect(kvp.Key - 7, kvp.Value - 7, 5, 5), string.Empty);
        }

        // Compare this against the markers to see which listed resolution the view matches.
        GUI.Label(new Rect(0, 0, 50, 20), Screen.width + "x" + Screen.height);
    }
}
