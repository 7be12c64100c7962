/*
 * A Java timer task that logs the device's memory and CPU usage each time it runs. It reads total
 * memory from /proc/meminfo and this process's private dirty and PSS memory from Debug.MemoryInfo.
 * Below API 26 it also computes total and per-process CPU percentages from /proc/stat and
 * /proc/<pid>/stat, using the difference between successive runs, with the previous totals kept in
 * the Before fields. Results go to ILoggingHandler if one is registered.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Exception = System.Exception;
using Integer = Java.Lang.Integer;
using Long = Java.Lang.Long;

namespace Smartphone.App.Android.Business.Tasks;

public class CpuUsageTimerTask : Java.Util.TimerTask
{
    private bool _firstRead = true;
    private int _memTotal;
    private readonly int _pId;
    private long _workT;
    private long _totalT;
    private long _workAMT;
    private long _total;
    private long _totalBefore;
    private long _work;
    private long _workBefore;
    private long _workAM;
    private long _workAMBefore;
    private string _s;
    private string[] _sa;
    private readonly ActivityManager _am;
    private readonly Debug.MemoryInfo[] _amMI;
    private readonly ActivityManager.MemoryInfo _mi;
    private Java.IO.BufferedReader _reader;

    public CpuUsageTimerTask(Context c)
    {
        // The MemoryInfo array is obtained once for this process id and then refreshed in place on
        // each run.
        _pId = Process.MyPid();
        _am = (ActivityManager)c.GetSystemService(Context.ActivityService);
        _amMI = _am.GetProcessMemoryInfo(new[] { _pId });
        _mi = new ActivityManager.MemoryInfo();
    }

    public override void Run()
    {
        Read();
    }

    public void Read()
    {
        try
        {
            _reader = new Java.IO.BufferedReader(new Java.IO.FileReader("/proc/meminfo"));
            _s = _reader.ReadLine();

            // The whole file is read on every run, but MemTotal (in kB) is parsed only on the
            // first run that finds it, and _firstRead then keeps the cached value.
            while (_s != null)
            {
                if (_firstRead == true)
                {
                    if (_s.StartsWith("MemTotal:"))
                    {
                        _sa = System.Text.RegularExpressions.Regex.Split(_s, @"\s+");
                        _memTotal = Integer.ParseInt(_sa[1]); ;
                        _firstRead = false;
                    }
                }
                _s = _reader.ReadLine();
            }

            _reader.Close();

            _am.GetMemoryInfo(_mi);
            Debug.GetMemoryInfo(_amMI[0]);
            // Private dirty memory as a share of total memory. For example, 200000 kB dirty out of
            // 4000000 kB gives 5.
            float memUsage = restrictPercentage((float)(_amMI[0].TotalPrivateDirty * 100) / (float)_memTotal);
            
            if ((int)Build.VERSION.SdkInt < 26)
            {
                _reader = new Java.IO.BufferedReader(new Java.IO.FileReader("/proc/stat"));
                var str = _reader.ReadLine();
                _sa = System.Text.RegularExpressions.Regex.Split(str, @"\s+");
                // On the aggregate "cpu" line, fields 1 to 3 are summed as busy time, and fields 4
                // to 7 are added to that to make the total.
                _work = Long.ParseLong(_sa[1]) + Long.ParseLong(_sa[2]) + Long.ParseLong(_sa[3]);
                _total = _work + Long.ParseLong(_sa[4]) + Long.ParseLong(_sa[5]) + Long.ParseLong(_sa[6]) + Long.ParseLong(_sa[7]);
                _reader.Close();
                _reader = new Java.IO.BufferedReader(new Java.IO.FileReader("/proc/" + _pId + "/stat"));
                var str2 = _reader.ReadLine();
                _sa = System.Text.RegularExpressions.Regex.Split(str2, @"\s+");
                // Fields 13 to 16 of the process stat line, split on whitespace, are summed as
                // this process's CPU time.
                _workAM = Long.ParseLong(_sa[13]) + Long.ParseLong(_sa[14]) + Long.ParseLong(_sa[15]) + Long.ParseLong(_sa[16]);
                _reader.Close();
                // On the first run, the Before fields are still zero, so only the baseline is
                // stored and nothing is logged. Each later run reports the change since the
                // previous one. For example, if the total goes from 1000 to 1200 and work from 300
                // to 350, total CPU is 50 * 100 / 200 = 25.
                if (_totalBefore != 0)
                {
                    _totalT = _total - _totalBefore;
                    _workT = _work - _workBefore;
                    _workAMT = _workAM - _workAMBefore;

                    float percentT = restrictPercentage((float)(_workT * 100) / (float)_totalT);
                    float percentAM = restrictPercentage((float)(_workAMT * 100) / (float)_totalT);

                        Core.Framework.ServiceRegistry.RequestService<ILoggingHandler>()?.
                        LogMessage(LoggingLevel.INFO, $"total cpu usage: {percentT}%, cpu used by mobilestar: " +
                            $"{percentAM}%, total memory:{_memTotal} kB, memory used by mobilestar: " +
                            $"{_amMI[0].TotalPrivateDirty} kB (pss: {_amMI[0].TotalPss} kB), used {memUsage}% of total memory");
                    
                }
                _totalBefore = _total;
                _workBefore = _work;
                _workAMBefore = _workAM;
                _reader.Close();
            }
            else
            {
                // From API 26 on, only memory figures are logged, and the CPU baselines are never
                // updated.
                Core.Framework.ServiceRegistry.RequestService<ILoggingHandler>()?.
                        LogMessage(LoggingLevel.INFO, $"total memory:{_memTotal} kB, memory used by mobilestar: " +
                            $"{_amMI[0].TotalPrivateDirty} kB (pss: {_amMI[0].TotalPss} kB), used {memUsage}% of total memory");
            }
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Clamps the value to the range 0 to 100 and rounds it to two decimals, with midpoints rounded
    /// away from zero. For example, 33.3333 becomes 33.33 and 140 becomes 100.
    /// </summary>
    private float restrictPercentage(float percentage)
    {
        if (percentage > 100f) return 100f;
        if (percentage < 0f) return 0f;
        return (float)decimal.Round(((decimal)percentage), 2, System.MidpointRounding.AwayFromZero);
        
    }
}
