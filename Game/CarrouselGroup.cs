using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dressing carrousels: the torso garments first, then the head and back ones.
/// </summary>
public class CarrouselGroup : MonoBehaviour
{
    public List<Carrousel> Carrousels = new List<Carrousel>();
}
