/// <summary>
/// Who speaks a voice over; written and read by name in the VoiceOvers data.
/// </summary>
public enum VoiceOverCharacterSource
{
    Narrator,
    MainCharacter,
    SecondaryCharacter
}
