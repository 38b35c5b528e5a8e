/*
 * Replay event key with no members of its own; its constructor just forwards type and stream index
 * to the base.
 */
using ICSharpCode.SharpZipLib.Zip;

    public class GI_ReplayEvent_BodyDamage : GI_ReplayEventKey
    {
        public GI_ReplayEvent_BodyDamage(GI_Replay_EventType type, int streamIndex) : base(type, streamIndex)
        {
        }
    }
