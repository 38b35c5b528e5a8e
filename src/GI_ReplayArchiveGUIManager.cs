/*
 * Draws a replay-archive screen in which the player picks a recorded replay and then loads it or
 * exits. Awake takes the replay list from the game manager. OnGUI scales a fixed 1920x1080 layout
 * to the screen and hands drawing to ShowReplayList. ShowReplayList draws a header, a scrolling
 * table with one selectable row per replay, and the action buttons. A button press sets
 * _loadingScene and records which button it was, and later GUI passes show a loading box and call
 * the matching game manager method.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GI_ReplayArchiveGUIManager : MonoBehaviour {

    //
    // Scene Vars
    //

    GI_GameManager          _gameManager;
    /// <summary>
    /// Half of the gap between the screen height and the height a 16:9 image takes at full width.
    /// It is positive for screens taller than 16:9 and negative for wider ones.
    /// </summary>
    float                   _offset;
    List<GI_ReplayInfo>     _replayList;
    /// <summary>
    /// Holds "Back" or "Load" and picks the game manager call made while loading.
    /// </summary>
    string                  _lastButtonPressed = string.Empty;
    bool                    _loadingScene;
    Vector3                 _scrollPos = Vector2.zero;
    /// <summary>
    /// -1 means no row is selected, and the load button stays hidden while it is.
    /// </summary>
    int                     _currentlySelected = -1;

    //
    // GUI Vars
    //
    public GUISkin GUISkin;
    public Texture2D BackgroundTexture;
    public Texture2D HeaderGraphic;
    public Texture2D ExitIcon;
    public float HeaderGraphicWidth = 1000f;
    public float HeaderGraphicOffset;
    public float HeaderGraphicOverlap;

    void Start() {
        AdinCube.Interstitial.Show();
    }

    // Use this for initialization
    void Awake () {
        // If the instance is null, _replayList stays null and only the empty table frame is drawn.
        _gameManager = GI_GameManager.instance;
        if (_gameManager != null) {
            _replayList = _gameManager.GetReplaysDirectoryInfo();
        }
    }

    void OnGUI() {
        // Set on every GUI pass so the pointer stays usable for clicking rows.
        ControlFreak2.CFCursor.visible = true;

        GUI.skin = GUISkin;

        float 
            s_scale,
            v_scale;

        float _t_screen_h = 1080f * (Screen.width / 1920f);

        _offset = (Screen.height - _t_screen_h) / 2f;

        if (BackgroundTexture) {
            Rect _background_area = new Rect(0f, _offset, Screen.width, _t_screen_h);
            GUI.DrawTexture(_background_area, BackgroundTexture);
        }

        s_scale = Screen.width / 1920f;

        // Example: at 1280x1024, _t_screen_h is 720, _offset is 152 and both scales are 0.667. At
        // 2560x1080, _offset is -180 and v_scale is 1 with s_scale 1.333, so the layout stretches
        // horizontally and the background is cropped.
        if (_offset >= 0) {
            v_scale = _t_screen_h / 1080f;
        }
        else {
            v_scale = Screen.height / 1080f;
        }

        Matrix4x4 _tmp_mat = GUI.matrix;

        GUI.matrix = Matrix4x4.TRS(new Vector3(0f, Mathf.Max(_offset, 0f), 0f), Quaternion.identity, new Vector3(s_scale, v_scale, 1f));

        //
        // Now do the gui stuff
        //

        ShowReplayList();

        GUI.matrix = _tmp_mat;
    }

    /// <summary>
    /// Front end gui
    /// </summary>
    void ShowReplayList() {

        float _space_width = 50f;

        float
            _h = 70f,
            _row_h = 40f,
            _total_w = 1040f;

        float _x = _space_width,
              _y = 0f;

        float _scroll_window_height = 547f;

        float _graphic_width = 0f;

        float _start_y = HeaderGraphicOffset;
        if (HeaderGraphic) {
            // Keeps the header's aspect ratio, so a 2000x400 texture at width 1000 is drawn 200
            // high.
            _graphic_width = HeaderGraphicWidth * (HeaderGraphic.height / (float)HeaderGraphic.width);
            GUI.DrawTexture(new Rect(0f, _start_y, HeaderGraphicWidth, _graphic_width), HeaderGraphic);
            _start_y += _graphic_width - HeaderGraphicOverlap;
        }

        _y = _x = _space_width;

        _y = _start_y;

        // The buttons are placed relative to this saved top, so they stay put however many rows
        // the list has.
        float _s_y = _y;

        if (!_loadingScene) {
            GUI.Box(new Rect(50, _y, _total_w, _h), "Available Replay Files", "Table Header");

            GUI.Box(new Rect(_x, _y + _h + 2, _total_w - 270, 35), "Race Description", "Selected Table Row");
            GUI.Box(new Rect(_x + _total_w - 270, _y + _h + 2, 270, 35), "Created", "Selected Table Row");

            GUI.Box(new Rect(_space_width, _y + _h + 39, _total_w, 545), string.Empty, "TextArea");
            
            if (_replayList != null) {
                // Puts the scroll view just inside the text-area frame, which starts at _h + 39 =
                // 109. With 44 units per row, 12 rows (528) fit in the 537-high view and a 13th
                // row (572) needs scrolling.
                _y += 115;

                // The content is as high as the rows it holds, each advancing _row_h + 4.
                _scrollPos = GUI.BeginScrollView(new Rect(50, _y, _total_w - 10, _scroll_window_height - 10), _scrollPos, new Rect(_x, _y, _total_w - 220, _replayList.Count * (_row_h + 4)));

                for (int i = 0; i < _replayList.Count; i++) {
                    GI_ReplayInfo _info = _replayList[i];
                    string _style_info = "File List";
                    if (_currentlySelected == i)
                        _style_info = "Selected File List";
                    GUI.Label(new Rect(_x, _y, _total_w - 220, _row_h), _info.FileName, _style_info);
                    GUI.Label(new Rect(_x + _total_w - 260, _y, 400, _row_h), _info.Created, _style_info);
                    // An invisible button over each unselected row selects that row, and the
                    // selected row gets no button.
                    if (_currentlySelected != i) {
                        if (GUI.Button(new Rect(_x, _y, _total_w - 5, _row_h), " ", "Selectable Item")) {
                            _currentlySelected = i;
                        }
                    }
                    _y += _row_h + 4;
                }

                GUI.EndScrollView();
            }

            _y = _s_y + 700;
            if (ExitIcon != null) {
                if (GUI.Button(new Rect(1670, _y - 100, 230, 200), new GUIContent("Exit Replay", ExitIcon), "Icon Button")) {
                    _loadingScene = true;
                    _lastButtonPressed = "Back";
                }
            }
            // Shown only after a row is picked, which keeps the index used for loading valid.
            if (_currentlySelected != -1) {
                if (GUI.Button(new Rect(_space_width + 220, _y, 550, 100), "Load Selected Replay")) {
                    _loadingScene = true;
                    _lastButtonPressed = "Load";
                }
            }
        }
        else {
            // The shadow box is offset by 6 units and drawn first so the main box sits on top.
            GUI.Box(new Rect(766, 496, 400, 140), "Loading....", "Waiting Shadow");
            GUI.Box(new Rect(760, 490, 400, 140), "Loading....", "Waiting");

            // _loadingScene is never cleared here, so this call is made again on each following
            // GUI pass.
            if (_gameManager != null) {
                if (_lastButtonPressed == "Back") {
                    _gameManager.ShowMainMenu();
                }
                else if (_lastButtonPressed == "Load") {
                    _gameManager.LoadReplay(_replayList[_currentlySelected]);
                }
            }
        }
    }
}
