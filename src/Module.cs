/*
 * Provides a small Win32 GDI drawing and input layer for a game. Main registers a window class and
 * opens a window with a 1280 by 1024 client area, keeping its DC in gvram. It then draws through a
 * white off-screen back buffer that dg_createBB makes and dg_flip shows. The dg_ drawing routines
 * take a target DC and double logical coordinates when bai is 1, so a 640 by 512 picture fills the
 * buffer; dg_line, dg_xline, dg_yline and dg_circle all end in dg_pset, which makes one SetPixel
 * call per device pixel. Keyboard input is polled with GetAsyncKeyState rather than read from
 * window messages: getch spins until a key is held, while kbhit only tests. Terminate restores the
 * display mode and cursor, destroys the window, releases gvram and ends the process, and it is the
 * exit path Main takes.
 */
using System.Runtime.InteropServices;
unsafe partial class Module {
    /// <summary>
    /// Virtual-key codes that getch and kbhit poll alongside the letters, digits and space.
    /// </summary>
    private const int VK_RETURN = 0x0D;
    private const int VK_LEFT = 0x25;
    private const int VK_UP = 0x26;
    private const int VK_RIGHT = 0x27;
    private const int VK_DOWN = 0x28;
    /// <summary>
    /// The values getch returns for the arrow keys and Enter in place of their virtual-key codes;
    /// Enter comes back as JS_Z, 13.
    /// </summary>
    private const int JS_UP = 72;
    private const int JS_DOWN = 80;
    private const int JS_LEFT = 75;
    private const int JS_RIGHT = 77;
    private const int JS_Z = 13;
    /// <summary>
    /// Arguments for CreateFontA in dg_setfont: normal weight, default character set, proof
    /// quality, and a fixed-pitch modern family.
    /// </summary>
    private const int FW_NORMAL = 400;
    private const uint DEFAULT_CHARSET = 1;
    private const uint PROOF_QUALITY = 2;
    private const uint FIXED_PITCH = 1;
    private const uint FF_MODERN = 0x30;
    /// <summary>
    /// WHITENESS makes PatBlt fill with white in dg_createBB; OBJ_BITMAP makes GetCurrentObject
    /// return the bitmap selected into a DC in dg_deleteBB.
    /// </summary>
    private const uint WHITENESS = 0x00FF0062;
    private const uint OBJ_BITMAP = 7;
    /// <summary>
    /// Window styles that Main passes to both AdjustWindowRect and CreateWindowExA, so the frame
    /// size is worked out for the same style the window gets.
    /// </summary>
    private const uint WS_OVERLAPPEDWINDOW = 0x00CF0000;
    private const uint WS_VISIBLE = 0x10000000;
    // The game window's DC, set by Main and released by Terminate.
    public static HDC__* gvram;
    // The doubling switch: 1 draws a logical 640x512 on the 1280x1024 buffer, any other value 1:1.
    public static int bai;
    // The current font, replaced by dg_setfont.
    public static HFONT__* hfont;
    /// <summary>
    /// Win32 imports declared with raw pointer handle types, so callers pass and receive native
    /// handles directly without marshaling wrappers.
    /// </summary>
    [DllImport("kernel32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int TerminateProcess(void* p0,uint p1);
    [DllImport("kernel32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static void* GetCurrentProcess();
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int ReleaseDC(HWND__* p0,HDC__* p1);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HWND__* GetForegroundWindow();
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int DestroyWindow(HWND__* p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HICON__* LoadCursorA(HINSTANCE__* p0,sbyte* p1);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HICON__* SetCursor(HICON__* p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int ChangeDisplaySettingsA(_devicemodeA* p0,uint p1);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int AdjustWindowRect(tagRECT* p0,uint p1,int p2);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int SetWindowPos(HWND__* p0,HWND__* p1,int p2,int p3,int p4,int p5,uint p6);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int SetWindowLongA(HWND__* p0,int p1,int p2);
    /// <summary>
    /// C runtime functions from msvcrt, imported with the Cdecl convention that library uses.
    /// </summary>
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static void*memset(void* p0,int p1,uint p2);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int SetWindowTextA(HWND__* p0,sbyte *p1);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static sbyte*strcpy(sbyte *p0,sbyte *p1);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int DeleteObject(void* p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int DispatchMessageA(tagMSG* p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int TranslateMessage(tagMSG* p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int PeekMessageA(tagMSG* p0,HWND__* p1,uint p2,uint p3,uint p4);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int GetMessageA(tagMSG* p0,HWND__* p1,uint p2,uint p3);
    /// <summary>
    /// The start: opens the 1280 by 1024 game window, shows the white back buffer in it, waits for
    /// a key and quits through Terminate.
    /// </summary>
    public static int Main()
    {
        // Creating the struct with new zeroes every field not set below, so the class has no icon,
        // cursor, brush or menu.
        tagWNDCLASSA wc = new tagWNDCLASSA();
        tagRECT rc;
        HWND__* hwnd;
        HDC__* bb;
        // The same ANSI string, held in unmanaged memory, serves as both the window class name and
        // the window title.
        sbyte* name = (sbyte*)Marshal.StringToHGlobalAnsi("Program");
        // The pointer comes from the static wndproc delegate, which stays alive for the life of
        // the process.
        wc.lpfnWndProc = (void*)Marshal.GetFunctionPointerForDelegate(wndproc);
        // Passing null gives the handle of the executable's own module, which both the class and
        // the window use.
        wc.hInstance = GetModuleHandleA(null);
        wc.lpszClassName = name;
        RegisterClassA(&wc);
        // The rectangle starts as the wanted client area; AdjustWindowRect grows it outward by the
        // frame and caption, which can make left and top negative, so width and height are taken
        // as right minus left and bottom minus top.
        rc.left = 0;
        rc.top = 0;
        rc.right = 1280;
        rc.bottom = 1024;
        AdjustWindowRect(&rc, WS_OVERLAPPEDWINDOW, 0);
        // The window is placed at the screen origin with the adjusted outer size, leaving exactly
        // 1280 by 1024 pixels of client area.
        hwnd = CreateWindowExA(0, name, name, WS_OVERLAPPEDWINDOW | WS_VISIBLE, 0, 0,
            rc.right - rc.left, rc.bottom - rc.top, null, null, wc.hInstance, null);
        UpdateWindow(hwnd);
        // Kept in gvram so that Terminate can release it.
        gvram = GetDC(hwnd);
        // With bai at 1 the dg_ routines treat coordinates as 640 by 512 logical units doubled
        // onto the 1280 by 1024 buffer.
        bai = 1;
        // The new buffer is all white, so the flip paints the whole client area white.
        bb = dg_createBB();
        dg_flip(gvram, bb);
        // Blocks until a letter, digit, space, arrow or Enter key is held.
        getch();
        dg_deleteBB(bb);
        // Terminate ends the process, so control does not come back to the return below.
        Terminate();
        return 0;
    }
    /// <summary>
    /// Mirrors the Win32 window procedure signature so the delegate can be turned into a native
    /// function pointer for the window class.
    /// </summary>
    delegate int WNDPROC(HWND__* hwnd, uint msg, uint wParam, int lParam);
    // Kept in a static field so that the collector never frees the procedure the window class holds.
    private static WNDPROC wndproc = WindowProc;
    /// <summary>
    /// Passes every message on to default handling; the window adds no handling of its own.
    /// </summary>
    private static int WindowProc(HWND__* hwnd, uint msg, uint wParam, int lParam)
    {
        return DefWindowProcA(hwnd, msg, wParam, lParam);
    }
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HDC__* GetDC(HWND__* p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int UpdateWindow(HWND__* p0);
    [DllImport("kernel32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HINSTANCE__* GetModuleHandleA(sbyte *p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HWND__* CreateWindowExA(uint p0,sbyte *p1,sbyte *p2,uint p3,int p4,int p5,int p6,int p7,HWND__* p8,HMENU__* p9,HINSTANCE__* p10,void* p11);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static ushort RegisterClassA(tagWNDCLASSA* p0);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static void* GetStockObject(int p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int DefWindowProcA(HWND__* p0,uint p1,uint p2,int p3);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static void PostQuitMessage(int p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int EndPaint(HWND__* p0,tagPAINTSTRUCT* p1);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HDC__* BeginPaint(HWND__* p0,tagPAINTSTRUCT* p1);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int MessageBoxA(HWND__* p0,sbyte *p1,sbyte *p2,uint p3);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static uint SetPixel(HDC__* p0,int p1,int p2,uint p3);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int PatBlt(HDC__* p0,int p1,int p2,int p3,int p4,uint p5);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static void* SelectObject(HDC__* p0,void* p1);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static void* GetCurrentObject(HDC__* p0,uint p1);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HBRUSH__* CreateSolidBrush(uint p0);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int abs(int p0);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HDC__* CreateCompatibleDC(HDC__* p0);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static void* LoadImageA(HINSTANCE__* p0,sbyte *p1,uint p2,int p3,int p4,uint p5);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int StretchBlt(HDC__* p0,int p1,int p2,int p3,int p4,HDC__* p5,int p6,int p7,int p8,int p9,uint p10);
    [DllImport("msimg32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int TransparentBlt(HDC__* p0,int p1,int p2,int p3,int p4,HDC__* p5,int p6,int p7,int p8,int p9,uint p10);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int DeleteDC(HDC__* p0);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static uint GetPixel(HDC__* p0,int p1,int p2);
    [DllImport("user32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static short GetAsyncKeyState(int p0);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HFONT__* CreateFontA(int p0,int p1,int p2,int p3,int p4,uint p5,uint p6,uint p7,uint p8,uint p9,uint p10,uint p11,uint p12,sbyte *p13);
    [DllImport("kernel32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static void Sleep(uint p0);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static HBITMAP__* CreateCompatibleBitmap(HDC__* p0,int p1,int p2);
    [DllImport("gdi32.dll")]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static int BitBlt(HDC__* p0,int p1,int p2,int p3,int p4,HDC__* p5,int p6,int p7,uint p8);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static double sin(double p0);
    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static double cos(double p0);
    [System.Security.SuppressUnmanagedCodeSecurity,  System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig )]
    extern public static uint _WinMainCRTStartup();
    public static void Terminate() {
        // A null mode with no flags returns the display to the mode stored in the registry.
        ChangeDisplaySettingsA(null, 0);
        // Loads one of the system's predefined cursors by integer resource ID and makes it the
        // current cursor.
        SetCursor(LoadCursorA(null, (sbyte*)32512));
        // Both calls act on whichever window is in the foreground at that moment, rather than on a
        // stored window handle.
        DestroyWindow(GetForegroundWindow());
        ReleaseDC(GetForegroundWindow(), gvram);
        // Ends the current process with exit code 1; no code after this call runs.
        TerminateProcess(GetCurrentProcess(), 1);
    }
    /// <summary>
    /// Sets the pixel (x,y). When bai is 1 it sets the whole 2x2 device block of logical (x,y), so
    /// dg_pget reads it back from the block's top-left pixel.
    /// </summary>
    public static void dg_pset(HDC__* hdc, int x, int y, short color)
    {
        // For example, logical (3,5) fills device pixels (6,10), (7,10), (6,11) and (7,11).
        if(bai == 1) {
            SetPixel(hdc, x * 2, y * 2, (uint)color);
            SetPixel(hdc, x * 2 + 1, y * 2, (uint)color);
            SetPixel(hdc, x * 2, y * 2 + 1, (uint)color);
            SetPixel(hdc, x * 2 + 1, y * 2 + 1, (uint)color);
        }
        else
            SetPixel(hdc, x, y, (uint)color);
    }
    /// <summary>
    /// Draws width pixels rightward from (x,y) through dg_pset, so bai doubling applies; a width of
    /// zero or less draws nothing.
    /// </summary>
    public static void dg_xline(HDC__* hdc, int x, int y, int width, short color)
    {
        int i;
        for(i = 0; i < width; i++)
        {
            dg_pset(hdc, x + i, y, color);
        }
    }
    /// <summary>
    /// Draws height pixels downward from (x,y) through dg_pset; a height of zero or less draws
    /// nothing.
    /// </summary>
    public static void dg_yline(HDC__* hdc, int x, int y, int height, short color)
    {
        int i;
        for(i = 0; i < height; i++)
        {
            dg_pset(hdc, x, y + i, color);
        }
    }
    /// <summary>
    /// Draws a line that includes both endpoints. Vertical and horizontal lines go to dg_yline or
    /// dg_xline; every other line is stepped pixel by pixel with an integer error term, so the
    /// result does not depend on floating point.
    /// </summary>
    public static void dg_line(HDC__* hdc, int x1, int y1, int x2, int y2, short color)
    {
        int W, H;
        int X, Y, I;
        int err = 0;
        W = x2 - x1;
        H = y2 - y1;
        // The span is taken from the smaller coordinate and is abs(H)+1 long, so (2,7)-(2,3) draws
        // y 3 to 7. Equal endpoints land here with height 1 and draw a single point.
        if(x1 == x2) {
            int start = y1 < y2 ? y1 : y2;
            dg_yline(hdc,x1,start, abs(H) + 1, color);
            return;
        }
        else if(y1 == y2) {
            int start = x1 < x2 ? x1 : x2;
            dg_xline(hdc,start, y1, abs(W) + 1, color);
            return;
        }
        // After these two tests X and Y hold the step direction, +1 or -1, while W and H hold the
        // distance along each axis.
        if(W < 0) {
            X = -1;
            W = -W;
        }
        else X = 1;
        if(H < 0) {
            Y = -1;
            H = -H;
        }
        else Y = 1;
        // The longer axis drives the loop, so each step moves exactly one pixel along it. The
        // error err gathers the shorter delta and steps the minor axis when it reaches the major
        // delta. For (0,0)-(4,2): err runs 2, then 4 (step y, back to 0), then 2, then 4 (step
        // y), which gives y 0,0,1,1,2.
        if(W > H) {
            for(I = 0; I <= W; I++)
            {
                dg_pset(hdc, x1, y1, color);
                err += H;
                if(err >= W) {
                    y1 += Y;
                    err -= W;
                }
                x1 += X;
            }
        }
        else {
            // Used when H is at least W, including 45-degree lines: for (0,0)-(3,3) err reaches 3
            // on every step, so x moves together with y.
            for(I = 0; I <= H; I++)
            {
                dg_pset(hdc, x1, y1, color);
                err += W;
                if(err >= H) {
                    x1 += X;
                    err -= H;
                }
                y1 += Y;
            }
        }
    }
    /// <summary>
    /// Copies the width by height block at the top-left of hMemdc to (x,y). With bai 1 only the
    /// destination is doubled, so StretchBlt enlarges the image twice: a 16 by 16 image at (10,20)
    /// lands as 32 by 32 at device (20,40).
    /// </summary>
    public static void dg_drawbmp(HDC__* hdc, int x, int y, int width, int height, HDC__*
        hMemdc)
    {
        if(bai == 1)
            StretchBlt(hdc, x * 2, y * 2, width * 2, height * 2, hMemdc,
                0, 0, width, height, 13369376);
        else
            StretchBlt(hdc, x, y, width, height, hMemdc,
                0, 0, width, height, 13369376);
    }
    /// <summary>
    /// Like dg_drawbmp, but the block is read from (sx,sy) in hMemdc, so one source bitmap can hold
    /// several tiles or frames.
    /// </summary>
    public static void dg_drawbmp2(HDC__* hdc, int x, int y, int width, int height,
        HDC__* hMemdc, int sx, int sy)
    {
        if(bai == 1)
            StretchBlt(hdc, x * 2, y * 2, width * 2, height * 2, hMemdc,
                sx, sy, width, height, 13369376);
        else
            StretchBlt(hdc, x, y, width, height, hMemdc,
                sx, sy, width, height, 13369376);
    }
    /// <summary>
    /// Like dg_drawbmp2, but drawn with TransparentBlt, so source pixels whose color equals toumei
    /// leave the destination unchanged.
    /// </summary>
    public static void dg_drawbmp3(HDC__* hdc, int x, int y, int width, int height,
        HDC__* hMemdc, int sx, int sy, uint toumei)
    {
        if(bai == 1)
            TransparentBlt(hdc, x * 2, y * 2, width * 2, height * 2, hMemdc,
                sx, sy, width, height, toumei);
        else
            TransparentBlt(hdc, x, y, width, height, hMemdc,
                sx, sy, width, height, toumei);  
    }
    /// <summary>
    /// Adds a separate source size, so swidth by sheight of the source is scaled to width by
    /// height, then doubled again when bai is 1; a 16 by 16 source drawn at 32 by 32 covers 64 by
    /// 64 device pixels.
    /// </summary>
    public static void dg_drawbmp4(HDC__* hdc, int x, int y, int width, int height,
        HDC__* hMemdc, int sx, int sy, int swidth, int sheight, uint toumei)
    {
        if(bai == 1)
            TransparentBlt(hdc, x * 2, y * 2, width * 2, height * 2, hMemdc,
                sx, sy, swidth, sheight, toumei);
        else
            TransparentBlt(hdc, x, y, width, height, hMemdc,
                sx, sy, swidth, sheight, toumei);  
    }
    /// <summary>
    /// Deletes the memory DC given to the dg_drawbmp routines.
    /// </summary>
    public static void dg_deletebmp(HDC__* hMemdc)
    {
        DeleteDC(hMemdc);
    }
    /// <summary>
    /// Returns the color that GetPixel reports at (x,y); with bai 1 the coordinates are logical and
    /// the top-left pixel of the block is read.
    /// </summary>
    public static uint dg_pget(HDC__*  hdc, int x, int y)
    {
        uint p;
        if(bai == 1)
            p=GetPixel(hdc, x * 2, y * 2);
        else
            p = GetPixel(hdc, x, y);
        return p;
    }
    /// <summary>
    /// Waits for a key by polling its state and returns a code: a lowercase letter, a digit
    /// character, a space, or one of the JS_ values.
    /// </summary>
    public static int getch()
    {
        int I;
        int MOJI = 0; // 押されたキコードが入る
        // The loop neither sleeps nor waits for the key to be released, so a key still held
        // returns again at once on the next call.
        do {
            // The first held letter in A to Z order wins and is returned in lowercase, 'a' plus
            // its index; break leaves only this inner loop.
            for(I = 0; I < 26; I++)
            {
                if((GetAsyncKeyState(I + 'A') & 0x8000) != 0) {
                    MOJI = I + 'a';
                    break;
                }
            }
            // Digits are tested after the letters and overwrite any letter that was found.
            for(I = 0; I < 10; I++)
            {
                if((GetAsyncKeyState(I + '0') & 0x8000) != 0) {
                    MOJI = I + '0';
                    break;
                }
            }
            // Each later test overwrites the earlier result, so priority rises toward Enter: with
            // A and Up both held, the result is JS_UP, 72.
            if((GetAsyncKeyState(' ') & 0x8000) != 0) MOJI = ' ';
            if((GetAsyncKeyState(VK_UP) & 0x8000) != 0) MOJI = JS_UP;
            if((GetAsyncKeyState(VK_DOWN) & 0x8000) != 0) MOJI = JS_DOWN;
            if((GetAsyncKeyState(VK_LEFT) & 0x8000) != 0) MOJI = JS_LEFT;
            if((GetAsyncKeyState(VK_RIGHT) & 0x8000) != 0) MOJI = JS_RIGHT;
            if((GetAsyncKeyState(VK_RETURN) & 0x8000) != 0) MOJI = JS_Z;
        } while(MOJI == 0);
        return MOJI;
    }
    /// <summary>
    /// Returns 1 if any key that getch accepts is held at this moment, otherwise 0; it does not
    /// wait and returns no key code.
    /// </summary>
    public static int kbhit()
    {
        int I;
        int MOJI = 0;
        for(I = 0; I < 26; I++)
        {
            if((GetAsyncKeyState(I + 'A') & 0x8000) != 0) {
                MOJI = 1;
                break;
            }
        }
        for(I = 0; I < 10; I++)
        {
            if((GetAsyncKeyState(I + '0') & 0x8000) != 0) {
                MOJI = 1;
                break;
            }
        }
        if((GetAsyncKeyState(' ') & 0x8000) != 0) MOJI = 1;
        if((GetAsyncKeyState(VK_UP) & 0x8000) != 0) MOJI = 1;
        if((GetAsyncKeyState(VK_DOWN) & 0x8000) != 0) MOJI = 1;
        if((GetAsyncKeyState(VK_LEFT) & 0x8000) != 0) MOJI = 1;
        if((GetAsyncKeyState(VK_RIGHT) & 0x8000) != 0) MOJI = 1;
        if((GetAsyncKeyState(VK_RETURN) & 0x8000) != 0) MOJI = 1;
        return MOJI;
    }
    /// <summary>
    /// Replaces the stored font: any previous font in hfont is deleted before the new one is
    /// created. The font is not selected into any DC here.
    /// </summary>
    public static void dg_setfont(sbyte *fname, int fw, int fh)
    {
        if(hfont != null)
        {
            DeleteObject(hfont);
            hfont = null;
        }
        // CreateFontA takes height before width, so fh goes first and fw second.
        hfont=CreateFontA(fh, fw, 0, 0, FW_NORMAL,
            0, 0, 0, DEFAULT_CHARSET, 0, 0, PROOF_QUALITY,
            FIXED_PITCH | FF_MODERN, fname);
    }
    /// <summary>
    /// The sleep time in milliseconds is wcnt divided by 100000: 5000000 sleeps 50 ms, and any
    /// value below 100000 becomes Sleep(0).
    /// </summary>
    public static void wait(int wcnt)
    {
        Sleep((uint)(wcnt / 100000));
    }
    /// <summary>
    /// Makes the back buffer: a memory DC that holds a white 1280 by 1024 bitmap compatible with
    /// the foreground window. The caller owns the returned DC and frees it with dg_deleteBB.
    /// </summary>
    public static HDC__* dg_createBB()
    {
        HDC__* bbhdc;
        HBITMAP__* bbhBMP;
        HDC__* hdc;
        HWND__* hwnd = GetForegroundWindow();
        hdc = GetDC(hwnd);
        // A fresh memory DC holds only a 1 by 1 monochrome bitmap, so the buffer bitmap is made
        // compatible with the window DC rather than with bbhdc, and then selected into bbhdc.
        bbhdc = CreateCompatibleDC(null);
        // The size is fixed in device pixels whatever bai is; with bai 1 the logical 640 by 512
        // area covers it exactly.
        bbhBMP = CreateCompatibleBitmap(hdc, 1280, 1024);
        SelectObject(bbhdc, bbhBMP);
        PatBlt(bbhdc, 0, 0, 1280, 1024, WHITENESS);
        // The window DC was needed only to match the bitmap format, so it is released at once.
        ReleaseDC(hwnd, hdc);
        return bbhdc;
    }
    /// <summary>
    /// Copies the whole 1280 by 1024 buffer to hdc at the origin, unscaled, since the buffer
    /// already holds device pixels.
    /// </summary>
    public static void dg_flip(HDC__* hdc, HDC__* hMemdc)
    {
        BitBlt(hdc, 0, 0, 1280, 1024, hMemdc,
            0, 0, 13369376);
    }
    /// <summary>
    /// Frees a buffer made by dg_createBB, both its memory DC and the bitmap selected into it.
    /// </summary>
    public static void dg_deleteBB(HDC__* hMemdc)
    {
        // The bitmap can only be deleted once the DC that holds it is gone.
        void* bbhBMP = GetCurrentObject(hMemdc, OBJ_BITMAP);
        DeleteDC(hMemdc);
        DeleteObject(bbhBMP);
    }
    /// <summary>
    /// Draws a circle outline as a chain of dg_line segments between points one degree apart.
    /// </summary>
    public static void dg_circle(HDC__* hdc, int cx, int cy, int r, short color)
    {
        int I;
        double rad;
        int x, y, xw, yw;
        // The chain starts at (cx+r-1, cy), one pixel inside the rightmost point, and the closing
        // segment returns to it.
        xw = cx + r - 1;
        yw = cy;
        for(I = 1; I < 360; I++)
        {
            // Points are cut toward zero by the int cast; with cx=cy=0 and r=10, one degree gives
            // x=(int)9.998=9 and y=(int)0.1745=0.
            rad = I * 3.1415926535 / 180.0;
            x = (int)(cx + r * cos(rad));
            y = (int)(cy + r * sin(rad));
            dg_line(hdc, xw, yw, x, y, color);
            xw = x;
            yw = y;
        }
        // Closes the outline from the 359-degree point back to the start, giving 360 segments in
        // total.
        dg_line(hdc, xw, yw, cx + r - 1, cy, color);
    }
}
