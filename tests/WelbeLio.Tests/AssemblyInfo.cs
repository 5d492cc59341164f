using Xunit;

// 被测程序共用一个 GridController 库(每个进程一个交通网格)和本机端口, 所以测试依次运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]
