/*
 * Prints Host's first screen, then Run's reply for each input line until input ends or a trimmed
 * line reads quit.
 */
using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// 启动程序：第一个参数是数据目录（默认当前目录），之后逐行读取命令直到结束或 quit
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = new Host(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
            Console.Write(host.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(host.Run(line));
            }
        }
    }
}
