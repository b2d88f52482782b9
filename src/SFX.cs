/// <summary>
/// Sound groups. An underscore stands for a folder: Fight_Kick plays the clips under SFX/Fight/Kick.
/// </summary>
public enum SFX {
	Fight_Kick,
	Fight_Middle,
	Fight_Punch,
	Fight_FallShort
}
