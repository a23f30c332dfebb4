/*
 * Holds an integer cookie together with a value of any type; the constructor sets both, and either
 * can be replaced later through its property.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient;

public class CookieValuePair
{
    private int m_cookie;
    private object m_value;

    public CookieValuePair(int cookie, object value)
    {
        Cookie = cookie;
        Value = value;
    }

    public int Cookie
    {
        get
        {
            return m_cookie;
        }
        set
        {
            m_cookie = value;
        }
    }

    public object Value
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
        }
    }
}
