using System;
using UnityEngine;

/// <summary>
/// Base of the game's scripts: the engine's Update and FixedUpdate go to GameUpdate and
/// GameFixedUpdate, objects are found by name in the tree, and game actions are raised to
/// listeners.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
    public event GameActionHandler OnAction;

    protected virtual void Start()
    {
    }

    protected void Update()
    {
        GameUpdate();
    }

    protected void FixedUpdate()
    {
        GameFixedUpdate();
    }

    protected virtual void GameUpdate()
    {
    }

    protected virtual void GameFixedUpdate()
    {
    }

    /// <summary>
    /// The object of that name in this object's subtree (itself included, inactive ones too), or null.
    /// </summary>
    public GameObject FindComponentInTree(string name)
    {
        return UtilFindInTree(gameObject, name);
    }

    public Component FindComponentInTree(Type type, string name)
    {
        return UtilFindInTree(gameObject, type, name);
    }

    public static GameObject UtilFindInTree(GameObject root, string name)
    {
        if (root.name == name)
        {
            return root;
        }

        foreach (Transform child in root.transform)
        {
            GameObject found = UtilFindInTree(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static Component UtilFindInTree(GameObject root, Type type, string name)
    {
        GameObject found = UtilFindInTree(root, name);
        return found == null ? null : found.GetComponent(type);
    }

    /// <summary>
    /// The components of that type on the nearest ancestor with that name.
    /// </summary>
    public Component[] FindComponentsInParent(Type type, string name)
    {
        Transform parent = transform.parent;
        while (parent != null && parent.name != name)
        {
            parent = parent.parent;
        }
        return parent == null ? new Component[0] : parent.GetComponents(type);
    }

    public void ActionNotify(string info, GameObject go = null)
    {
        if (OnAction != null)
        {
            OnAction(this, new GameActionArgs(info, go));
        }
    }

    protected void DrawArrow(Vector3 pos, Vector3 direction, float headLength, float headAngle)
    {
        Gizmos.DrawRay(pos, direction);
        Quaternion look = Quaternion.LookRotation(direction, Vector3.up);
        Gizmos.DrawRay(pos + direction, look * Quaternion.Euler(0, 180 + headAngle, 0) * Vector3.forward * headLength);
        Gizmos.DrawRay(pos + direction, look * Quaternion.Euler(0, 180 - headAngle, 0) * Vector3.forward * headLength);
    }
}
