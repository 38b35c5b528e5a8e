    /// <summary>
    /// Replay event key adding nothing to the base; its constructor only forwards type and stream
    /// index.
    /// </summary>
    public class GI_ReplayEvent_Reset : GI_ReplayEventKey
    {
        public GI_ReplayEvent_Reset(GI_Replay_EventType type, int streamIndex) : base(type, streamIndex)
        {
        }
    }
