using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of garments to pick from. Its views are instances of the garments, laid out top to
/// bottom; the view of a garment she wears is hidden. Views are matched by name without its
/// "(Clone)" suffixes, so a worn copy finds the view it came from.
/// </summary>
public class Carrousel : MonoBehaviour
{
    [SerializeField] private float m_spacing = 0.75f;

    private readonly List<GameObject> m_views = new List<GameObject>();
    private bool m_updating;

    /// <summary>
    /// Until EndUpdateModel, added views are not laid out.
    /// </summary>
    public void BeginUpdateModel()
    {
        m_updating = true;
    }

    /// <summary>
    /// Adds a view: an instance of the prefab at the Resources path resource.
    /// </summary>
    public void UpdateModel(string resource)
    {
        m_views.Add(Instantiate(Resources.Load<GameObject>(resource), transform));
        if (!m_updating)
            Layout();
    }

    public void EndUpdateModel()
    {
        m_updating = false;
        Layout();
    }

    public void HideViewObject(string name)
    {
        foreach (GameObject view in m_views)
        {
            if (BaseName(view.name) == BaseName(name))
                view.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the view of that garment again, back in its place.
    /// </summary>
    public void UnhideViewObject(GameObject viewObject)
    {
        for (int i = 0; i < m_views.Count; i++)
        {
            if (BaseName(m_views[i].name) == BaseName(viewObject.name))
            {
                m_views[i].transform.localPosition = Place(i);
                m_views[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Removes every view, delay seconds from now.
    /// </summary>
    public void Clear(float delay)
    {
        foreach (GameObject view in m_views)
            Destroy(view, delay);
        m_views.Clear();
    }

    private void Layout()
    {
        for (int i = 0; i < m_views.Count; i++)
            m_views[i].transform.localPosition = Place(i);
    }

    private Vector3 Place(int index)
    {
        return new Vector3(0, ((m_views.Count - 1) / 2f - index) * m_spacing, 0);
    }

    private static string BaseName(string name)
    {
        int clone = name.IndexOf("(Clone)");
        return clone < 0 ? name : name.Substring(0, clone);
    }
}
