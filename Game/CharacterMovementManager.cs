using UnityEngine;

/// <summary>
/// Sends the character to another room: she runs to its target, stopping xOffset beside it.
/// </summary>
public class CharacterMovementManager : MonoBehaviour
{
    public void MoveToEnvironment(Vector3 target, CharacterBehaviour character, float xOffset)
    {
        Vector3 destination = target + new Vector3(xOffset, 0, 0);
        Debug.Log("CharacterMovementManager::MoveToEnvironment - " + character.name + " heads to " + destination);
        character.Move(destination, true);
    }
}
