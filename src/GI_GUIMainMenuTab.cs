/*
 * Main menu tabs Video, Audio and Game, numbered 0 to 2 in order.
 */
using UnityEngine;

public enum GI_GUIMainMenuTab
{
    Video,
    Audio,
    Game
}
