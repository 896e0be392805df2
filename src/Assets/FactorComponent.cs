/*
 * Tracks progress through a timed interval in two independent ways. DoLoop adds supplied delta
 * times, which Pause can stop, into a factor read through GetFactorValue. IsFinished and Factor
 * instead use game time since the last Reset and ignore both pause and DoLoop.
 */
using UnityEngine;

public class FactorComponent
{
    float m_totalTime;
    float m_currentTime;
    float m_factor;
    bool m_isPaused;
    float m_startTime;

    // Read by loops that never call DoLoop: they advance with the game time since the last Reset
    public bool IsFinished { get { return Time.time - m_startTime >= m_totalTime; } }
    /// <summary>
    /// For example, with a total of 2 s and 0.5 s elapsed, Factor is 0.25.
    /// </summary>
    public float Factor { get { return Mathf.Clamp01( ( Time.time - m_startTime ) / m_totalTime ); } }

    public FactorComponent( float totalTime )
    {
        Reset( totalTime );
    }

    public void Reset( float totalTime )
    {
        m_factor = 0.0f;
        m_currentTime = 0.0f;
        m_totalTime = totalTime;
        m_startTime = Time.time;
    }

    /// <summary>
    /// Returns false once the accumulated time reaches the total, leaving the factor at its last
    /// value below 1. With a total of 1 and steps of 0.4, it returns true at 0.4 and 0.8, then
    /// false at 1.2 with the factor still 0.8.
    /// </summary>
    public bool DoLoop( float deltaTime )
    {
        if( !m_isPaused )
            m_currentTime += deltaTime;

        bool lessThanTotalTime = m_currentTime < m_totalTime;
        if( !lessThanTotalTime )
            return false;

        m_factor = m_currentTime / m_totalTime;
        return true;
    }

    public float GetFactorValue()
    {
        return m_factor;
    }

    public void Pause( bool pause )
    {
        m_isPaused = pause;
    }
}
