// 宿主程序入口：从标准输入一行一条命令地玩游戏（见 README）
using System;

var host = new GameHost();
Console.Write(host.Start());
string line;
while (!host.Quit && (line = Console.ReadLine()) != null)
{
    // Blank lines and lines starting with # run nothing, not even a frame.
    if (line.Trim() == string.Empty || line.TrimStart().StartsWith("#")) continue;
    Console.WriteLine("> " + line);
    Console.Write(host.Run(line));
}
