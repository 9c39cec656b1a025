/*
 * Declares three int-backed enums that give readable names to fixed numeric codes: a large table
 * of worksheet function identifiers and two small sets of Far East line-break settings. Nothing
 * here converts, validates or looks the numbers up, so any consumer depends on each number staying
 * exactly as written. All three carry ComVisible(false), which leaves them out of what the
 * assembly exposes to COM.
 */
namespace ObroVik.MSO {
    
    
    /// <summary>
    /// Members are grouped loosely and not sorted by value, and the numbers are sparse, so a value
    /// cannot be derived from a member's position; Count = 0, for instance, sits between Correl =
    /// 307 and Countblank = 347. C# does no range check on casts, so
    /// (ADXExcelWorksheetFunction)9999 compiles and runs, giving a value with no named member; use
    /// Enum.IsDefined where unknown numbers must be rejected. Renumbering a member changes the
    /// integer every caller passes on.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXExcelWorksheetFunction {
        
        /// <summary>
        /// SetName, Caller and ActiveCell (88, 89, 94) share the small number range of the ordinary
        /// worksheet functions, unlike the few entries below that sit at 16384 and above.
        /// </summary>
        SetName = 88,
        
        Caller = 89,
        
        Evaluate = 257,
        
        /// <summary>
        /// Abort (16390), SheetId (16388), DefineBinaryName (16396) and GetBinaryName (16397) are
        /// the only members at or above 16384, so each carries the 0x4000 bit, while every other
        /// member stays below 500. Code that range-checks or masks these numbers has to allow for
        /// that gap.
        /// </summary>
        Abort = 16390,
        
        SheetId = 16388,
        
        ActiveCell = 94,
        
        UDF = 255,
        
        DefineBinaryName = 16396,
        
        GetBinaryName = 16397,
        
        Avedev = 269,
        
        Average = 5,
        
        Betadist = 270,
        
        Betainv = 272,
        
        Binomdist = 273,
        
        Chidist = 274,
        
        Chiinv = 275,
        
        Chitest = 306,
        
        Confidence = 277,
        
        Correl = 307,
        
        /// <summary>
        /// Count is the member with value 0, so default(ADXExcelWorksheetFunction), a fresh array
        /// element or an unassigned field of this type reads as Count; code that treats zero as
        /// "not set" cannot tell the two apart.
        /// </summary>
        Count = 0,
        
        Countblank = 347,
        
        Countif = 346,
        
        Covar = 308,
        
        Critbinom = 278,
        
        Devsq = 318,
        
        Expondist = 280,
        
        Fdist = 281,
        
        Finv = 282,
        
        Fisher = 283,
        
        Fisherinv = 284,
        
        Forecast = 309,
        
        Frequency = 252,
        
        Ftest = 310,
        
        Gammadist = 286,
        
        Gammainv = 287,
        
        Gammaln = 271,
        
        Geomean = 319,
        
        Growth = 52,
        
        Harmean = 320,
        
        Hypgeomdist = 289,
        
        Intercept = 311,
        
        Kurt = 322,
        
        Large = 325,
        
        Linest = 49,
        
        Logest = 51,
        
        Loginv = 291,
        
        Lognormdist = 290,
        
        Max = 7,
        
        Median = 227,
        
        Min = 6,
        
        Mode = 330,
        
        Negbinomdist = 292,
        
        Normdist = 293,
        
        Norminv = 295,
        
        Normsdist = 294,
        
        Normsinv = 296,
        
        Pearson = 312,
        
        Percentile = 328,
        
        Percentrank = 329,
        
        Permut = 299,
        
        Poisson = 300,
        
        Prob = 317,
        
        Quartile = 327,
        
        Rank = 216,
        
        Rsq = 313,
        
        Skew = 323,
        
        Slope = 315,
        
        Small = 326,
        
        Standardize = 297,
        
        Stdev = 12,
        
        Stdevp = 193,
        
        Steyx = 314,
        
        Tdist = 301,
        
        Tinv = 332,
        
        Trend = 50,
        
        Trimmean = 331,
        
        Ttest = 316,
        
        Var = 46,
        
        Varp = 194,
        
        Weibull = 302,
        
        Ztest = 324,
        
        /// <summary>
        /// The database functions take 40 to 45 and 47, plus 189, 195, 196 and 235, with Dcounta
        /// (199) declared much further down and Var holding 46 in between, so the group is not one
        /// contiguous block.
        /// </summary>
        Daverage = 42,
        
        Dcount = 40,
        
        Dget = 235,
        
        Dsum = 41,
        
        Dmin = 43,
        
        Dmax = 44,
        
        Dproduct = 189,
        
        Dstdev = 45,
        
        Dstdevp = 195,
        
        Dvar = 47,
        
        Dvarp = 196,
        
        /// <summary>
        /// Date through Now take the consecutive values 65 to 74, a run where declaration order
        /// matches numeric order.
        /// </summary>
        Date = 65,
        
        Time = 66,
        
        Day = 67,
        
        Month = 68,
        
        Year = 69,
        
        Weekday = 70,
        
        Hour = 71,
        
        Minute = 72,
        
        Second = 73,
        
        Now = 74,
        
        Datevalue = 140,
        
        Timevalue = 141,
        
        Days360 = 220,
        
        Today = 221,
        
        Cell = 125,
        
        ErrorType = 261,
        
        Info = 244,
        
        Isblank = 129,
        
        Iserr = 126,
        
        Iserror = 3,
        
        Islogical = 198,
        
        Isna = 2,
        
        Isnontext = 190,
        
        Isnumber = 128,
        
        Isref = 105,
        
        Istext = 127,
        
        N = 131,
        
        Na = 10,
        
        Type = 86,
        
        And = 36,
        
        Or = 37,
        
        Not = 38,
        
        /// <summary>
        /// True and False are ordinary enum members, not bool values; cast to int they give 34 and
        /// 35, not 1 and 0.
        /// </summary>
        True = 34,
        
        False = 35,
        
        Address = 219,
        
        Areas = 75,
        
        Choose = 100,
        
        Column = 9,
        
        Columns = 77,
        
        Hlookup = 101,
        
        Vlookup = 102,
        
        Index = 29,
        
        Indirect = 148,
        
        Lookup = 28,
        
        Match = 64,
        
        Offset = 78,
        
        Row = 8,
        
        Rows = 76,
        
        Transpose = 83,
        
        Abs = 24,
        
        Acos = 99,
        
        Acosh = 233,
        
        Asinh = 232,
        
        Asin = 98,
        
        Atanh = 234,
        
        Atan = 18,
        
        Atan2 = 97,
        
        Ceiling = 288,
        
        Combin = 276,
        
        Cos = 16,
        
        Cosh = 230,
        
        Degrees = 343,
        
        Even = 279,
        
        Exp = 21,
        
        Fact = 184,
        
        Floor = 285,
        
        Int = 25,
        
        Ln = 22,
        
        Log10 = 23,
        
        Log = 109,
        
        Mdeterm = 163,
        
        Minverse = 164,
        
        Mmult = 165,
        
        Mod = 39,
        
        Odd = 298,
        
        Pi = 19,
        
        Power = 337,
        
        Product = 183,
        
        Radians = 342,
        
        Rand = 63,
        
        Roman = 354,
        
        Round = 27,
        
        Rounddown = 213,
        
        Roundup = 212,
        
        Sign = 26,
        
        Sin = 15,
        
        Sinh = 229,
        
        Sqrt = 20,
        
        Subtotal = 344,
        
        Sum = 4,
        
        Sumif = 345,
        
        Sumproduct = 228,
        
        Sumsq = 321,
        
        Sumx2my2 = 304,
        
        Sumx2py2 = 305,
        
        Sumxmy2 = 303,
        
        Tan = 17,
        
        Tanh = 231,
        
        Trunc = 197,
        
        Asc = 214,
        
        Char = 111,
        
        Clean = 162,
        
        Code = 121,
        
        Concatenate = 336,
        
        Dollar = 13,
        
        Exact = 117,
        
        Find = 124,
        
        Findb = 205,
        
        Fixed = 14,
        
        Left = 115,
        
        Leftb = 208,
        
        Len = 32,
        
        Lenb = 211,
        
        Lower = 112,
        
        Mid = 31,
        
        Midb = 210,
        
        Proper = 114,
        
        Replace = 119,
        
        Replaceb = 207,
        
        Rept = 30,
        
        Right = 116,
        
        Rightb = 209,
        
        Search = 82,
        
        Searchb = 206,
        
        Substitute = 120,
        
        Text = 48,
        
        T = 130,
        
        Trim = 118,
        
        Upper = 113,
        
        Value = 33,
        
        /// <summary>
        /// From Accrint onward the numbers move into the 357 to 484 range, again listed by name
        /// rather than value; Averageif (483) and Averageifs (484) hold the two highest values
        /// below the 16384 group.
        /// </summary>
        Accrint = 469,
        
        Accrintm = 470,
        
        Amordegrc = 466,
        
        Amorlinc = 467,
        
        Averagea = 361,
        
        Averageif = 483,
        
        Averageifs = 484,
        
        Bahttext = 368,
        
        Besseli = 428,
        
        Besselj = 425,
        
        Besselk = 426,
        
        Bessely = 427,
        
        Bin2dec = 393,
        
        Bin2hex = 395,
        
        Bin2oct = 394,
        
        Complex = 411,
        
        Convert = 468,
        
        Countifs = 481,
        
        Coupdaybs = 452,
        
        Coupdays = 453,
        
        Coupdaysnc = 454,
        
        Coupncd = 455,
        
        Coupnum = 456,
        
        Couppcd = 457,
        
        Cubekpimember = 477,
        
        Cubemember = 381,
        
        Cubememberproperty = 382,
        
        Cuberankedmember = 383,
        
        Cubeset = 478,
        
        Cubesetcount = 479,
        
        Cubevalue = 380,
        
        Cumipmt = 448,
        
        Cumprinc = 447,
        
        Dec2bin = 387,
        
        Dec2hex = 388,
        
        Dec2oct = 389,
        
        Delta = 418,
        
        Disc = 435,
        
        Dollarde = 443,
        
        Dollarfr = 444,
        
        Duration = 458,
        
        Edate = 449,
        
        Effect = 446,
        
        Eomonth = 450,
        
        Erf = 423,
        
        Erfc = 424,
        
        Factdouble = 415,
        
        Fvschedule = 476,
        
        Gcd = 473,
        
        Gestep = 419,
        
        Getpivotdata = 358,
        
        Hex2bin = 384,
        
        Hex2dec = 385,
        
        Hex2oct = 386,
        
        Hyperlink = 359,
        
        Iferror = 480,
        
        Imabs = 399,
        
        Imaginary = 409,
        
        Imargument = 407,
        
        Imconjugate = 408,
        
        Imcos = 405,
        
        Imdiv = 397,
        
        Imexp = 406,
        
        Imln = 401,
        
        Imlog10 = 403,
        
        Imlog2 = 402,
        
        Impower = 398,
        
        Improduct = 413,
        
        Imreal = 410,
        
        Imsin = 404,
        
        Imsqrt = 400,
        
        Imsub = 396,
        
        Imsum = 412,
        
        Intrate = 433,
        
        Iseven = 420,
        
        Isodd = 421,
        
        Isthaidigit = 375,
        
        Lcm = 475,
        
        Maxa = 362,
        
        Mduration = 459,
        
        Mina = 363,
        
        Mround = 422,
        
        Multinomial = 474,
        
        Networkdays = 472,
        
        Nominal = 445,
        
        Oct2bin = 390,
        
        Oct2dec = 392,
        
        Oct2hex = 391,
        
        Oddfprice = 462,
        
        Oddfyield = 463,
        
        Oddlprice = 460,
        
        Oddlyield = 461,
        
        Phonetic = 360,
        
        Price = 441,
        
        Pricedisc = 436,
        
        Pricemat = 431,
        
        Quotient = 417,
        
        Randbetween = 464,
        
        Received = 434,
        
        Roundbahtdown = 376,
        
        Roundbahtup = 377,
        
        Rtd = 379,
        
        Seriessum = 414,
        
        Sqrtpi = 416,
        
        Stdeva = 366,
        
        Stdevpa = 364,
        
        Sumifs = 482,
        
        Tbilleq = 438,
        
        Tbillprice = 439,
        
        Tbillyield = 440,
        
        Thaidayofweek = 369,
        
        Thaidigit = 370,
        
        Thaimonthofyear = 371,
        
        Thainumsound = 372,
        
        Thainumstring = 373,
        
        Thaistringlength = 374,
        
        Thaiyear = 378,
        
        Vara = 367,
        
        Varpa = 365,
        
        ViewGet = 357,
        
        Weeknum = 465,
        
        Workday = 471,
        
        Xirr = 429,
        
        Xnpv = 430,
        
        Yearfrac = 451,
        
        Yield = 442,
        
        Yielddisc = 437,
        
        Yieldmat = 432,
        
        /// <summary>
        /// Npv restarts at 11, and the members from here to the end take numbers between 11 and 353
        /// that no earlier member uses, such as 53 for Goto and 150 for Call.
        /// </summary>
        Npv = 11,
        
        Goto = 53,
        
        Pv = 56,
        
        Fv = 57,
        
        Nper = 58,
        
        Pmt = 59,
        
        Rate = 60,
        
        Mirr = 61,
        
        Irr = 62,
        
        Deref = 90,
        
        Windows = 91,
        
        Documents = 93,
        
        Selection = 95,
        
        Input = 104,
        
        GetFormula = 106,
        
        Names = 122,
        
        GetDef = 145,
        
        Call = 150,
        
        DialogBox = 161,
        
        Ipmt = 167,
        
        Ppmt = 168,
        
        Counta = 169,
        
        GetCell = 185,
        
        GetWorkspace = 186,
        
        GetWindow = 187,
        
        GetDocument = 188,
        
        GetNote = 191,
        
        Note = 192,
        
        Dcounta = 199,
        
        Usdollar = 204,
        
        Dbcs = 215,
        
        Vdb = 222,
        
        GetWorkbook = 268,
        
        AppTitle = 262,
        
        WindowTitle = 263,
        
        FormulaConvert = 241,
        
        Ispmt = 350,
        
        Datedif = 351,
        
        Datestring = 352,
        
        /// <summary>
        /// C# accepts duplicate enum values without error, so a new member reusing a taken number
        /// compiles silently and makes ToString on that value ambiguous between the two names.
        /// </summary>
        Numberstring = 353,
    }
    
    /// <summary>
    /// Each value equals the Windows locale identifier (LCID) of the named language, so it can be
    /// compared directly with a culture's LCID; new CultureInfo("ja-JP").LCID is 1041, matching
    /// elLineBreakJapanese. No member is 0, so a default or unassigned value matches none of them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXFarEastLineBreakLanguageID {
        
        elLineBreakJapanese = 1041,
        
        elLineBreakKorean = 1042,
        
        elLineBreakSimplifiedChinese = 2052,
        
        /// <summary>
        /// Traditional Chinese (1028) is the lowest value although declared last, and Simplified
        /// Chinese jumps to 2052, so iteration must not assume ordering or contiguity.
        /// </summary>
        elLineBreakTraditionalChinese = 1028,
    }
    
    /// <summary>
    /// Normal is 0 and therefore the default value, with Strict at 1 and Custom at 2; members are
    /// declared in name order, but Enum.GetValues returns them sorted by numeric value, giving
    /// Normal, Strict, Custom.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ADXFarEastLineBreakLevel {
        
        /// <summary>
        /// Custom is the highest value, so a comparison such as level &gt;
        /// ellFarEastLineBreakLevelNormal is true for Custom as well as Strict.
        /// </summary>
        ellFarEastLineBreakLevelCustom = 2,
        
        ellFarEastLineBreakLevelNormal = 0,
        
        ellFarEastLineBreakLevelStrict = 1,
    }
}
