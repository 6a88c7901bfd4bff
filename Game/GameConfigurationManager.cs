using System.Collections;
using UnityEngine;

/// <summary>
/// The game's settings, read from Resources/Config/GameConfiguration.
/// </summary>
public class GameConfigurationManager : Singleton<GameConfigurationManager>
{
    /// <summary>
    /// Values that come round in turn: each Next gives the following one.
    /// </summary>
    public class Rotation
    {
        private readonly ArrayList m_values;
        private int m_next;

        public Rotation(ArrayList values)
        {
            m_values = values;
        }

        public T Next<T>()
        {
            T value = (T)m_values[m_next];
            m_next = (m_next + 1) % m_values.Count;
            return value;
        }
    }

    public class AudioSettings
    {
        /// <summary>
        /// The background sounds of the house.
        /// </summary>
        public Rotation Environment;
    }

    public class GameplaySettings
    {
        /// <summary>
        /// How much a dressing activity counts when it ends.
        /// </summary>
        public float DressingActivityModifier;
    }

    public AudioSettings Audio { get; private set; }
    public GameplaySettings Gameplay { get; private set; }

    void Awake()
    {
        Hashtable settings = (Hashtable)MiniJSON.jsonDecode(Resources.Load<TextAsset>("Config/GameConfiguration").text);
        Hashtable audio = (Hashtable)settings["Audio"];
        Hashtable gameplay = (Hashtable)settings["Gameplay"];

        Audio = new AudioSettings { Environment = new Rotation((ArrayList)audio["Environment"]) };
        Gameplay = new GameplaySettings { DressingActivityModifier = (float)(double)gameplay["DressingActivityModifier"] };
    }
}
