/*
 * Counts frame time and calls onTimer each time the interval passes; it is not a component, so its
 * owner must call Update every frame.
 */
using System;
using UnityEngine;

/************
*  helper to repeat something again and again
************/
/// <summary>
/// simple repeating timer
/// </summary>
public class RepeatingTimer : UnityEngine.Object
{
    public float elapsed;
    private float _interval;

    public delegate void Handler();
    public Handler onTimer;
    
    private bool _enabled;
    
    public RepeatingTimer(float intervalVal)
    {
        _interval = intervalVal;
    }
    
    public float interval
    {
        get {
            return _interval;
        }
        set {
            _interval = value;
            elapsed = 0;
        }
    }
    
    public bool enabled
    {
        get {
            return _enabled;
        }
        set {
            _enabled = value;
            elapsed = 0;
        }
    }
    
    public void EnableRandom()
    {
        _enabled = true;
        // A random starting phase spreads out timers created together; setting _enabled directly
        // keeps the property setter from zeroing elapsed.
        elapsed = UnityEngine.Random.Range(0.0f, interval);
    }
    
    public void Update()
    {        
        if (!enabled)
        {
            return;
        }
        
        elapsed += UnityEngine.Time.deltaTime;
        if (elapsed > interval)
        {
            // Subtracting keeps the remainder: interval 1 and elapsed 0.98 plus 0.05 gives 1.03,
            // which fires and leaves 0.03. It fires at most once per Update.
            elapsed -= interval;
            onTimer();
        }       
    }
}
