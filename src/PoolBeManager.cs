/*
 * Loads sprites, audio clips and prefabs from Resources, falling back to default assets or null
 * when a path fails. Every spawnObj overload instantiates a new copy through the two-argument
 * version, strips the (Clone) suffix, then applies parent, scale and position; unSpawn destroys
 * the object, so nothing is kept for reuse.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对象池管理器
/// </summary>
public class PoolBeManager : MonoBehaviour
{
    private static PoolBeManager _instance;

    public static PoolBeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PoolBeManager)) as PoolBeManager;
                // The instance found on first access is marked to survive scene loads.
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    //加载图片
    public Sprite loadImage(string url)
    {
        try
        {
            // A missing prefab or one without a SpriteRenderer throws here; the catch logs it and
            // the white prefab's sprite is returned.
            return Resources.Load<GameObject>(url).GetComponent<SpriteRenderer>().sprite;
        }
        catch (Exception ex)
        {
            Debug.Log("图片路径" + url + "异常信息" + ex.Message);
        }
        return Resources.Load<GameObject>("Prefab/Game/white").GetComponent<SpriteRenderer>().sprite;
    }

    //音频音效
    public AudioClip loadMusic(string url)
    {
        try
        {
            // Resources.Load returns null for a missing path and Instantiate(null) throws, so the
            // catch falls back to a default sound clip.
            return Instantiate(Resources.Load<AudioClip>(url));
        }
        catch (Exception ex)
        {
            Debug.Log("音乐路径" + url + "异常信息" + ex.Message);
        }
        return Instantiate(Resources.Load<AudioClip>("Music/sound/开心"));
    }

    //获取对象池对象
    public Transform spawnObj(string url, string name)
    {
        string prefabUrl = url + "/" + name;

        Transform obj = null;
        try
        {
            obj = Instantiate(Resources.Load<Transform>(prefabUrl));
        }
        catch (Exception ex)
        {
            Debug.Log("路径" + prefabUrl + "异常信息" + ex.Message);
        }
        if (obj != null)
        {
            updateName(obj);
        }
        return obj;
    }
    //获取对象池对象带自放默认参数1
    public Transform spawnObj(string url, string name, Vector3 scale)
    {
        Transform obj = spawnObj(url, name);
        // A failed load yields null, which each overload passes on without touching it.
        if (obj == null) return null;
        obj.localScale = scale;
        return obj;
    }

    //获取对象池对象带自放默认参数2
    public Transform spawnObj(string url, string name, Vector3 scale, Vector3 pos)
    {
        Transform obj = spawnObj(url, name);
        if (obj == null) return null;
        obj.localScale = scale;
        obj.position = pos;
        return obj;
    }

    //获取对象池对象带自放默认参数３
    public Transform spawnObj(string url, string name, Transform Parent, Vector3 scale, Vector3 pos)
    {
        //生成一个物体加载到物体群组
        Transform obj = spawnObj(url, name);
        if (obj == null) return null;
        if (Parent != null)
        {
            obj.SetParent(Parent);
        }
        obj.localScale = scale;
        // With a parent and a zero pos the object sits on the parent's world position; otherwise
        // pos is local, e.g. (1,0,0) under a parent is one unit along its local x axis.
        if (Parent != null && pos == Vector3.zero)
        {
            obj.position = Parent.position;
        }
        else
        {
            obj.localPosition = pos;
        }

        return obj;
    }
    //名字
    public void updateName(Transform g)
    {
        // For example "Enemy(Clone)" becomes "Enemy".
        g.name = g.name.Replace("(Clone)", "");
    }
    //回收
    public void unSpawn(Transform obj)
    {
        if (obj != null)
        {
            Destroy(obj.gameObject);
        }
    }
    public void unSpawn(GameObject obj)
    {
        if (obj == null)
        {
            Debug.Log("物体为空，请查询");
            return;
        }
        Destroy(obj);
    }

}
