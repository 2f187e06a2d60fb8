/*
 * Checks that Adder.Add returns 3 for 1 + 2, and throws exactly OverflowException, not a subclass,
 * for int.MaxValue + 1.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OtherAssembly;

namespace UnitTests
{
    [TestClass]
    public class AdderTest
    {
        [TestMethod]
        public void AddReturnsTheSum()
        {
            Adder a = new Adder();

            Assert.AreEqual(3, a.Add(1, 2));
            Assert.ThrowsExactly<OverflowException>(() => a.Add(int.MaxValue, 1));
        }
    }
}
