/*
 * Empty public class with only a parameterless constructor.
 */
namespace Analog.Data
{
    public class temp
    {
        public temp()
        {
        }
    }
}
