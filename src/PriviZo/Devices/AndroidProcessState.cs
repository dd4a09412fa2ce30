/*
 R  Running  运行中
S  Sleeping in an interruptible wait 中断 
D  Waiting in uninterruptible disk sleep 不可中断睡眠 
Z  Zombie 僵死 
T  Stopped (on a signal) or (before Linux 2.6.33) trace stopped  因状态信号而暂停
X  Dead 死掉的进程
W walking 正在换页  

其中，'+'描述进程用来标识流程组。进程组表示一组相关的进程，这样您就可以发送他们相同的信号。
例如，您可以将您的用户会话作为一个组，并且kill掉所有属于这个会话的进程
一般情况下
进程状态主要应该关注，D，R，S，T，W为正常状态值，Z代表手机上有软件进程出现异常出现死锁了（进程正在退出 ），(一般不用恢复手机)X代表进程挂掉，需要重启手机（这个因为Z造成的,一个解决方法就是重启你的手机） 
一般状态下如果发现状态有D，Z，X,可能就要重启手机了。
 * **/
namespace PriviZo.Devices
{
    /// <summary>
    /// 进程活动状态
    /// </summary>
    public enum AndroidProcessState
    { Unknow = 0, D, R, S, T, W, X, Z }
}
