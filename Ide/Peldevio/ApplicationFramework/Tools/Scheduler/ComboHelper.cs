/*
 * Wraps one value of any type in a mutable holder that is set at construction and can be read or
 * replaced through Value.
 */
namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    public class ComboHelper<T>
    {
        protected T m_Value;

        public ComboHelper(T paramValue)
        {
            m_Value = paramValue;
        }

        public T Value
        {
            get 
            {
                return m_Value; 
            }
            set 
            { 
                m_Value = value; 
            }
        }
    }
}
