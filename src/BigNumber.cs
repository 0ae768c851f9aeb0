/*
 * Stores a value as a mantissa _n and a base-10 exponent _exp, and supports arithmetic, comparison
 * and printing with unit suffixes. Every input goes through Parse, which copies or reads the value
 * and calls _check to normalize it. The arithmetic methods parse their argument the same way,
 * change this instance in place, renormalize it and return this so calls can be chained. Greater
 * and Less subtract on a Clone, so the receiver is left unchanged.
 */
using System;
using Newtonsoft.Json.Linq;
using static Game;
/// <summary>
/// 大数字类 
/// 10的3次方以下为正常显示
/// 3次方以上统一使用科学计数法
/// 例子：1E+3 = 1000
/// </summary>
public class BigNumber
{
    private double _n;
    private int _exp;

    public double N {
        get { return _n; }
    }
    public int Exp {
        get { return _exp; }
    }


    //解析工具类
    public static BigNumber Parse<T>(T number) {
        if (number.GetType() == typeof(BigNumber)) {
            BigNumber result = new BigNumber();
            var n = (BigNumber)(object)number;
            result._n = n._n;
            result._exp = n._exp;

            result._check();
            return result;
        } else if (number.GetType() == typeof(int) || number.GetType() == typeof(long) || number.GetType() == typeof(float) || number.GetType() == typeof(double)) {
            BigNumber result = new BigNumber();

            // Reads the number's text form: 1e20 prints as "1E+20" and splits into mantissa 1 and
            // exponent 20, while 12345 becomes 12345 with exponent 0, which _check turns into
            // 1.2345 and 4.
            string num = number + "";
            if (num.Contains("E")) {
                string[] parts = num.Split('E');

                result._n = double.Parse(parts[0]);
                result._exp = int.Parse(parts[1]);
            } else {
                result._n = double.Parse(num);
                result._exp = 0;
            }

            result._check();
            return result;
        } else {
            return new BigNumber() {
                _n = 0,
                _exp = 0
            };
        }
    }

    /// <summary>
    /// 强制类型转换 从json读取BigNumber只能使用该方法转换
    /// </summary>
    /// <param name="v"></param>
    public static explicit operator BigNumber(JToken v) {
        // When the token is a plain number rather than an object with N and Exp, reading those
        // keys throws, and the catch parses the token as a double.
        try {
            return Parse(new BigNumber() {
                _n = (double)v["N"],
                _exp = (int)v["Exp"]
            });
        } catch (Exception) {
            return Parse((double)v);
        }
    }
    public static explicit operator BigNumber(int v) {
        return Parse<double>(v);
    }
    public static explicit operator BigNumber(long v) {
        return Parse<double>(v);
    }
    public static explicit operator BigNumber(float v) {
        return Parse<double>(v);
    }
    public static explicit operator BigNumber(double v) {
        return Parse(v);
    }

    /// <summary>
    /// 创建BigNumber对象
    /// </summary>
    public BigNumber() {
        _n = 0; _exp = 0;
    }

    /// <summary>
    /// 状态检查
    /// 如果exp小于0则并入数值
    /// 大于等于10时应当继续拆分
    /// 小于1且exp大于0时向下借位
    /// </summary>
    private void _check() {
        // Example: N 0.5 with Exp 4 borrows to 5 and 3. A negative N always stays below 1, so the
        // last loop folds the whole exponent into N.
        while (Exp < 0) {
            _exp += 1;
            _n /= 10;
        }
        while (N >= 10) {
            _n /= 10;
            _exp += 1;
        }
        while (N < 1 && Exp > 0) {
            _n *= 10;
            _exp -= 1;
        }
    }

    /// <summary>
    /// 加法
    /// 兼容科学计数法和C#支持的标准数字
    /// 返回加算后的BigNumber
    /// </summary>
    /// <param name="num"></param>
    public BigNumber Add<T>(T num) {
        BigNumber o = Parse(num);
        // Scales the argument to this exponent: 5E3 plus 2E1 gives e = 2 and N = 5.02, which is
        // 5020.
        int e = Exp - o.Exp;

        if (e == 0) {
            _n += o.N;
        }
        else if (e > 0) {
            _n += o.N / Math.Pow(10, e);
        }
        else {
            _n += o.N * Math.Pow(10, -e);
        }

        _check();
        return this;
    }
    public BigNumber Sub<T>(T num) {
        BigNumber o = Parse(num);
        // Small values are subtracted in full and reparsed so the exponent can move, e.g. 1E3
        // minus 5E2 becomes 5E2. Otherwise the mantissas are aligned as in Add and _check borrows,
        // so 1E5 minus 5E4 gives 0.5E5 and then 5E4.
        if (Exp < 5 && o.Exp < 5) {
            var a = _n * Math.Pow(10, _exp);
            var b = o._n * Math.Pow(10, o._exp);
            var result = Parse(a - b);
            _n = result._n;
            _exp = result._exp;
        }
        else {
            var e = Exp - o.Exp;
            if (0 == e) {
                _n -= o.N;
            }
            else if (e > 0) {
                _n -= o.N / Math.Pow(10, e);
            }
            else {
                _n -= o.N * Math.Pow(10, -e);
            }
        }
        _check();
        return this;
    }
    public BigNumber Multi<T>(T num) {
        BigNumber o = Parse(num);
        _n *= o.N;
        _exp += o.Exp;

        _check();
        return this;
    }
    public BigNumber Div<T>(T num) {
        BigNumber o = Parse(num);
        // Example: 1E3 divided by 4 gives N 0.25 with Exp 3, normalized to 2.5E2.
        _n /= o.N;
        _exp -= o.Exp;

        _check();
        return this;
    }
    /// <summary>
    /// >
    /// </summary>
    public bool Greater<T>(T num) {
        BigNumber o = Parse(num);
        var diff = Clone().Sub(o);
        return (diff.N > 0);
    }
    /// <summary>
    /// &lt;
    /// </summary>
    public bool Less<T>(T num) {
        BigNumber o = Parse(num);
        var diff = Clone().Sub(o);
        return (diff.N < 0);
    }

    /// <summary>
    /// tostring
    /// </summary>
    /// <param name="decimalLength">小数保留长度</param>
    /// <returns></returns>
    public string ToString(int decimalLength = 2) {
        // Rewrites this instance so that Exp is a multiple of 3, e.g. 1.55E4 becomes 15.5E3 and
        // prints "15.50" followed by UnitName[0]. Values below 1E3 get no suffix. The object keeps
        // this unnormalized form until the next arithmetic call.
        while (Exp % 3 != 0) {
            _n *= 10.0;
            _exp -= 1;
        }

        int length = Exp / 3;
        string n = Tofixed(N, decimalLength);
        JArray unitName = (JArray)MyUtils.Config.BaseValue["UnitName"];

        if (length - 1 >= 0) {
            return n + (string)unitName[length - 1];
        } else {
            return n;
        }
    }

    private string Tofixed(double num, int decimalLength) {
        // Truncates instead of rounding: 12.3456 with 2 decimals is padded, cut to "12.34" and
        // reformatted. A whole number has no point and is returned as it is.
        string str = num.ToString();
        int index = str.IndexOf('.');
        if (index != -1) {
            str += "00000";
            str = str.Substring(0, decimalLength + index + 1);
            return float.Parse(str).ToString("f" + decimalLength);
        } else {
            str = str.Substring(0);
            return str;
        }
    }


    public BigNumber Clone() {
        return new BigNumber() {
            _n = N,
            _exp = Exp
        };
    }



}
