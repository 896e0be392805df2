using UnityEngine;

public class FactorComponent
{
    float m_totalTime;
    float m_currentTime;
    float m_factor;
    bool m_isPaused;

    public FactorComponent( float totalTime )
    {
        Reset( totalTime );
    }

    public void Reset( float totalTime )
    {
        m_factor = 0.0f;
        m_currentTime = 0.0f;
        m_totalTime = totalTime;
    }

    public bool DoLoop( float deltaTime )
    {
        if( !m_isPaused )
            m_currentTime += deltaTime;

        bool moreThanTotalTime = m_currentTime < m_totalTime;
        if( !moreThanTotalTime )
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
