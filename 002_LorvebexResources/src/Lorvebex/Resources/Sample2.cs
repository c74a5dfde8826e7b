/*
 * Holds an int ID with a name and a last name as strings.
 */
namespace Lorvebex.Resources
{
    public partial class Sample2
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
    }
}
