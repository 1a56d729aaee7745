// The Windows types that the imports in Module.cs name. Handles are used only as pointers; the
// structs that Main fills keep Windows' layout, with pointer-sized fields as pointers.
struct HWND__ { }
struct HDC__ { }
struct HINSTANCE__ { }
struct HICON__ { }
struct HMENU__ { }
struct HBRUSH__ { }
struct HFONT__ { }
struct HBITMAP__ { }
struct tagMSG { }
struct tagPAINTSTRUCT { }
struct _devicemodeA { }
struct tagRECT {
    public int left;
    public int top;
    public int right;
    public int bottom;
}
unsafe struct tagWNDCLASSA {
    public uint style;
    public void* lpfnWndProc;
    public int cbClsExtra;
    public int cbWndExtra;
    public HINSTANCE__* hInstance;
    public HICON__* hIcon;
    public HICON__* hCursor;
    public HBRUSH__* hbrBackground;
    public sbyte* lpszMenuName;
    public sbyte* lpszClassName;
}
