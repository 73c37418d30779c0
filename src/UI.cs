/*
 * Opens and closes UI panels by type. open loads the prefab under Resources/prefab named after T,
 * instantiates it under this object and adds T. close destroys the object of the first child
 * component of type T.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    public static UI inst
    {
        get; private set;
    }

    void Awake()
    {
        inst = this;
    }

    public void open<T>() where T : Component
    {
        GameObject prefab = Resources.Load("prefab/" + typeof(T).Name) as GameObject;
        GameObject ui = Instantiate(prefab, transform);

        ui.AddComponent<T>();
    }

    public void close<T>() where T : Component
    {
        if (!transform)
        {
            return;
        }

        T t = transform.GetComponentInChildren<T>();
        if (!t)
        {
            return;
        }

        Destroy(t.gameObject);
    }
}
