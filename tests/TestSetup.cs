using Xunit;

// The tests share Console.In and the active document.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
