using System;
using System.Linq;
using System.Reflection;
using Xunit;
using Xunit.Abstractions;
[Collection(World.Collection)]
public class OrderTmp
{
    readonly ITestOutputHelper _out;
    public OrderTmp(ITestOutputHelper o) { _out = o; }
    [Fact]
    public void Shuffled()
    {
        var methods = typeof(OrderTmp).Assembly.GetTypes()
            .Where(t => t != typeof(OrderTmp) && t != typeof(ServerTimeTests) && t.GetCustomAttributes<CollectionAttribute>().Any())
            .SelectMany(t => t.GetMethods().Where(m => m.GetCustomAttribute<FactAttribute>() != null && m.GetParameters().Length == 0)).ToList();
        var rng = new Random(int.Parse(Environment.GetEnvironmentVariable("ORDER_SEED") ?? "1"));
        for (int round = 0; round < 3; round++)
        {
            foreach (MethodInfo m in methods.OrderBy(x => rng.Next()).ToList())
            {
                _out.WriteLine(m.DeclaringType.Name + "." + m.Name);
                object o = Activator.CreateInstance(m.DeclaringType);
                try { m.Invoke(o, null); }
                catch (TargetInvocationException e) { throw new Exception(m.DeclaringType.Name + "." + m.Name + " failed in round " + round, e.InnerException); }
                finally { (o as IDisposable)?.Dispose(); }
            }
        }
    }
}
