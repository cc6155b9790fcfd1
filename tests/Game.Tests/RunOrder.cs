using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

/// <summary>
/// The game's world is one for all tests; a class marked [RunLast] (it breaks the world's data on
/// purpose) runs after the others.
/// </summary>
public class RunLastOrderer : ITestCaseOrderer
{
    public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
    {
        return testCases.OrderBy(tc => tc.TestMethod.TestClass.Class.GetCustomAttributes(typeof(RunLastAttribute).AssemblyQualifiedName).Any() ? 1 : 0)
            .ThenBy(tc => tc.TestMethod.TestClass.Class.Name).ThenBy(tc => tc.TestMethod.Method.Name);
    }
}

[System.AttributeUsage(System.AttributeTargets.Class)]
public class RunLastAttribute : System.Attribute
{
}
