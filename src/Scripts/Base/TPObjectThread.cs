/*
 * Starts coroutine threads: NewThread makes a TPCode for this object, which must be a
 * TPObjectSuper, records it in threadCodes and passes it to the thread.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPObjectThread : MonoBehaviour
{
    public delegate IEnumerator TPThread(TPCode t);

    public TPObjectAccessory Accessory;
    protected List<TPCode> threadCodes = new List<TPCode>();

    protected TPCode NewThreadCode()
    {
        TPCode t = new TPCode((TPObjectSuper)this, Accessory);
        threadCodes.Add(t);
        return t;
    }

    public Coroutine NewThread(TPThread thread, out TPCode t)
    {
        t = NewThreadCode();
        return StartCoroutine(thread(t));
    }
}
