using UnityEngine;

/// <summary>
/// The crumbs that burst where the character eats, in the food's colours. It is gone after its
/// lifetime.
/// </summary>
public class EatEffect : MonoBehaviour
{
    [SerializeField] private Renderer m_main = null;
    [SerializeField] private Renderer m_detail = null;
    [SerializeField] private float m_lifetime = 1.5f;

    void Start()
    {
        Destroy(gameObject, m_lifetime);
    }

    public void SetColors(Color mainColor, Color detailColor)
    {
        m_main.material.color = mainColor;
        m_detail.material.color = detailColor;
    }
}
