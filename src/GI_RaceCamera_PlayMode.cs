/*
 * Race camera play modes: Race is 0 and the default, Cinematic is 1.
 */
using UnityEngine;

public enum GI_RaceCamera_PlayMode
{
    Race,
    Cinematic
}
