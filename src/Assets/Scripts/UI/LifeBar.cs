/*
 * Drives a texture bar from a life count and a total. Setting Life to a positive value while
 * active resizes the bar and restarts a flash of five cycles of four 0.1 s colour steps, two
 * seconds in all. A zero or negative value, or an inactive object, instead resizes the bar and
 * sets the dim grey colour. Setting LifeTotal only resizes and dims.
 */
using System.Collections;
using UnityEngine;
public class LifeBar : TPObject
{
    int _Life = 0;
    int _LifeTotal = 0;
    public TPTextureBar Bar;

    IEnumerator Thread_FlashLifeChange(TPCode t)
    {
        int i = 0;
        while (i < 5)
        {
            yield return t.SetColor(new Color(1.0f, 0.3f, 0.3f, 1.0f), 0.1f);
            yield return t.SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f),0.1f);
            yield return t.SetColor(new Color(0.5f, 1.0f, 0.8f, 1.0f),0.1f);
            yield return t.SetColor(new Color(0.5f, 0.5f, 0.5f, 0.4f),0.1f);
            i++;
        }
    }

    public int Life
    {
        get { return _Life; }
        set 
        {
            _Life = value;
	        if(_Life > 0 && active)
	        {
	            Bar.RefreshBarY(_Life,_LifeTotal);
                // Ending earlier coroutines first makes repeated life changes restart the flash
                // rather than stack it.
                Bar.EndThreadAll();
                Bar.NewThread(new TPThread(Thread_FlashLifeChange));
            }
	        else
	        {
                if (Bar != null)
                    Bar.EndThreadAll();
	            Refresh();
            }
        }
    }

    public int LifeTotal
    {
        get { return _LifeTotal; }
        set
        {
            _LifeTotal = value;
            Refresh();
        }
    }

    void Refresh()
    {
        if(Bar == null)
            return;
        Bar.RefreshBarY(_Life,_LifeTotal);
        Bar.SetColor(new Color(0.5f, 0.5f, 0.5f, 0.4f));
    }
}
