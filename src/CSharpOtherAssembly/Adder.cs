namespace OtherAssembly
{
    public class Adder
    {
        public int Add(int i, int i2)
        {
            // Checked addition throws OverflowException instead of wrapping, e.g. int.MaxValue +
            // 1.
            return checked(i + i2);
        }
    }
}
