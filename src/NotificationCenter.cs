/*
 * Implements a name-keyed message hub: components register a method name under a notification
 * name, and Post calls that method on each registered component through Unity's SendMessage,
 * optionally with one argument. The hub lives on a persistent GameObject created on first request.
 * Entries whose component has been destroyed are dropped during a Post.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Observer
{
    Component m_sender;
    string m_method;

    public Observer(Component sender, string method)
    {
        m_sender = sender;
        m_method = method;
    }

    public Component Sender
    {
        get { return m_sender; }
    }

    public string Method
    {
        get { return m_method; }
    }
}

public class NotificationCenter : MonoBehaviour
{
    private static NotificationCenter defaultCenter = null;

    //建立singleton模式，取得default center
    public static NotificationCenter GetNotifictionCenter()
    {
        if (null == defaultCenter)
        {
            GameObject gameObject = new GameObject("[Notification Center]");
            // Kept across scene loads so registrations survive. AddComponent runs Awake
            // immediately, so the table exists before the instance is returned.
            DontDestroyOnLoad(gameObject);

            defaultCenter = gameObject.AddComponent<NotificationCenter>();
        }
        return defaultCenter;
    }

    //观察者表
    private Hashtable m_observers;

    void Awake()
    {
        m_observers = new Hashtable();
    }

    //增加观察者，从指定发送者接收消息，调用method回调函数
    public void AddObserver(string name, Component sender, string method)
    {
        // Null arguments are ignored, and each sender and method pair is stored only once per
        // name.
        if (name == null || sender == null || method == null)
            return;

        if (m_observers[name] == null)
            m_observers[name] = new List<Observer>();

        List<Observer> observerList = (List<Observer>)m_observers[name];
        if (null == observerList.Find(a => a.Sender == sender && a.Method == method))
            observerList.Add(new Observer(sender, method));
    }

    //移除观察者
    public void RemoveObserver(string name, Component sender, string method)
    {
        // A null name makes the Hashtable indexer throw here, whereas AddObserver simply returns.
        List<Observer> observerList = (List<Observer>)m_observers[name];
        if (observerList != null)
        {
            observerList.RemoveAll(observer => observer.Sender == sender && observer.Method == method);

            // Empty lists are removed so the name disappears from the table.
            if (observerList.Count == 0)
                m_observers.Remove(name);
        }
    }

    //发送消息，在所有观察者中寻找匹配的消息广播
    public void Post(string name)
    {
        Post(name, null);
    }

    //发送消息，附加消息内容
    public void Post(string name, object data)
    {
        if (name == null || name.Length == 0)
            return;

        List<Observer> observerList = (List<Observer>)m_observers[name];
        if (observerList == null)
            return;

        List<Observer> needDeleteList = new List<Observer>();
        for (int i = 0; i < observerList.Count; ++i)
        {
            Observer observer = observerList[i];
            // A destroyed component compares equal to null in Unity. Such entries are collected
            // and removed after the loop, so indexes stay valid during iteration.
            if (observer.Sender == null)
                needDeleteList.Add(observer);
            else if (data != null)
                observer.Sender.SendMessage(observer.Method, data, SendMessageOptions.DontRequireReceiver);
            else
                observer.Sender.SendMessage(observer.Method, SendMessageOptions.DontRequireReceiver);
        }

        for (int i = 0; i < needDeleteList.Count; ++i)
            observerList.Remove(needDeleteList[i]);
    }
}
