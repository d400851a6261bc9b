/*
 * Stand-in for the Windows gdi32.dll and user32.dll functions that e2-Raamat's WIN32 class declares.
 * Windows' own DLLs cannot be had under Mono; e2-Raamat.exe.config maps both to this library, which
 * draws for real through libgdiplus's flat API. Under Mono, Graphics.GetHdc() hands out the
 * GpGraphics pointer as the HDC, and GdipCreateFromHDC gives a usable graphics on the same bitmap.
 * Fonts are the GpFont pointers that Font.ToHfont() returns under Mono: selected and drawn with,
 * never freed here. Colours are COLORREF (0x00BBGGRR). Only the functions WIN32 declares are here.
 */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>

typedef void *HDC;
typedef void *HGDIOBJ;
typedef uint32_t COLORREF;
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; } POINT;
typedef struct { uint32_t lbStyle; COLORREF lbColor; uintptr_t lbHatch; } LOGBRUSH;

/* libgdiplus's flat API */
typedef struct { float X, Y, Width, Height; } GpRectF;
extern int GdipCreateFromHDC(HDC hdc, void **graphics);
extern int GdipDeleteGraphics(void *graphics);
extern int GdipCreateSolidFill(uint32_t argb, void **brush);
extern int GdipDeleteBrush(void *brush);
extern int GdipFillRectangleI(void *graphics, void *brush, int x, int y, int width, int height);
extern int GdipCreatePen1(uint32_t argb, float width, int unit, void **pen);
extern int GdipSetPenDashStyle(void *pen, int dashstyle);
extern int GdipDeletePen(void *pen);
extern int GdipDrawRectangleI(void *graphics, void *pen, int x, int y, int width, int height);
extern int GdipDrawLineI(void *graphics, void *pen, int x1, int y1, int x2, int y2);
extern int GdipStringFormatGetGenericTypographic(void **format);
extern int GdipCloneStringFormat(void *format, void **newFormat);
extern int GdipSetStringFormatFlags(void *format, int flags);
extern int GdipMeasureString(void *graphics, const uint16_t *string, int length, void *font, const GpRectF *layoutRect,
	void *format, GpRectF *boundingBox, int *codepointsFitted, int *linesFilled);
extern int GdipDrawString(void *graphics, const uint16_t *string, int length, void *font, const GpRectF *layoutRect,
	void *format, void *brush);
extern int GdipGetGenericFontFamilySansSerif(void **family);
extern int GdipCreateFont(void *family, float emSize, int style, int unit, void **font);

#define TRANSPARENT 1
#define BS_HOLLOW 1
#define PS_NULL 5
#define UNIT_PIXEL 2
/* the measuring flags of ELEMENT.cs: NoClip | MeasureTrailingSpaces */
#define MOOTMISE_LIPUD (0x4000 | 0x0800)

enum { PINTSEL = 1, PLIIATS, KIRI };

/* A GDI object that this library made: brushes and pens, and the stock ones a new DC holds. */
typedef struct OBJ {
	int tyyp;
	COLORREF varv;
	int stiil;
	int laius;
	struct OBJ *jargmine;
} OBJ;

static OBJ s_vaikePintsel = { PINTSEL, 0xFFFFFF, 0, 0, NULL };
static OBJ s_vaikePliiats = { PLIIATS, 0x000000, 0, 1, &s_vaikePintsel };
static OBJ s_vaikeKiri = { KIRI, 0, 0, 0, &s_vaikePliiats };
static OBJ *s_objektid = &s_vaikeKiri;

/* The state of the DC in use. GetHdc hands out one DC at a time; another HDC starts with the defaults. */
static struct {
	HDC hdc;
	COLORREF tekstivarv;
	int taustareziim;
	HGDIOBJ kiri;
	OBJ *pliiats;
	OBJ *pintsel;
	POINT koht;
} s_dc;

static OBJ *leia(HGDIOBJ h)
{
	for (OBJ *o = s_objektid; o; o = o->jargmine)
		if (o == h) return o;
	return NULL;
}

static OBJ *loo(int tyyp, COLORREF varv, int stiil, int laius)
{
	OBJ *o = calloc(1, sizeof(OBJ));
	o->tyyp = tyyp;
	o->varv = varv;
	o->stiil = stiil;
	o->laius = laius;
	o->jargmine = s_objektid;
	s_objektid = o;
	return o;
}

static uint32_t argb(COLORREF c)
{
	return 0xFF000000u | ((c & 0xFF) << 16) | (c & 0xFF00) | ((c >> 16) & 0xFF);
}

/* Makes hdc the DC in use; a DC not in use before starts with the defaults. */
static void dc(HDC hdc)
{
	if (s_dc.hdc == hdc) return;
	s_dc.hdc = hdc;
	s_dc.tekstivarv = 0x000000;
	s_dc.taustareziim = 2;
	s_dc.kiri = &s_vaikeKiri;
	s_dc.pliiats = &s_vaikePliiats;
	s_dc.pintsel = &s_vaikePintsel;
	s_dc.koht.x = s_dc.koht.y = 0;
}

/* A graphics on the DC's bitmap. */
static void *graafika(HDC hdc)
{
	void *g = NULL;
	dc(hdc);
	if (GdipCreateFromHDC(hdc, &g) != 0) return NULL;
	return g;
}

static void taida(void *g, COLORREF varv, int x, int y, int laius, int korgus)
{
	void *b = NULL;
	if (laius <= 0 || korgus <= 0) return;
	GdipCreateSolidFill(argb(varv), &b);
	GdipFillRectangleI(g, b, x, y, laius, korgus);
	GdipDeleteBrush(b);
}

static void *pliiats(void)
{
	void *p = NULL;
	GdipCreatePen1(argb(s_dc.pliiats->varv), s_dc.pliiats->laius > 0 ? s_dc.pliiats->laius : 1, UNIT_PIXEL, &p);
	/* GDI's PS_SOLID..PS_DASHDOTDOT match GDI+'s DashStyle values */
	GdipSetPenDashStyle(p, s_dc.pliiats->stiil);
	return p;
}

HGDIOBJ CreateSolidBrush(COLORREF color)
{
	return loo(PINTSEL, color, 0, 0);
}

HGDIOBJ CreateBrushIndirect(const LOGBRUSH *lb)
{
	return loo(PINTSEL, lb->lbColor, lb->lbStyle == BS_HOLLOW ? BS_HOLLOW : 0, 0);
}

HGDIOBJ CreatePen(int style, int width, COLORREF color)
{
	return loo(PLIIATS, color, style, width);
}

int DeleteObject(HGDIOBJ h)
{
	OBJ **p;
	OBJ *o = leia(h);
	/* what this library did not make (fonts) and the stock objects are left alone */
	if (!o || o == &s_vaikePintsel || o == &s_vaikePliiats || o == &s_vaikeKiri) return o != NULL;
	for (p = &s_objektid; *p != o; p = &(*p)->jargmine);
	*p = o->jargmine;
	free(o);
	return 1;
}

HGDIOBJ SelectObject(HDC hdc, HGDIOBJ h)
{
	HGDIOBJ vana;
	OBJ *o = leia(h);
	dc(hdc);
	if (o && o->tyyp == PINTSEL) {
		vana = s_dc.pintsel;
		s_dc.pintsel = o;
	} else if (o && o->tyyp == PLIIATS) {
		vana = s_dc.pliiats;
		s_dc.pliiats = o;
	} else {
		vana = s_dc.kiri;
		s_dc.kiri = h;
	}
	return vana;
}

COLORREF SetTextColor(HDC hdc, COLORREF color)
{
	COLORREF vana;
	dc(hdc);
	vana = s_dc.tekstivarv;
	s_dc.tekstivarv = color;
	return vana;
}

int SetBkMode(HDC hdc, int mode)
{
	int vana;
	dc(hdc);
	vana = s_dc.taustareziim;
	s_dc.taustareziim = mode;
	return vana;
}

/* FillRect fills from left/top up to but not including right/bottom. */
int FillRect(HDC hdc, const RECT *r, HGDIOBJ hbr)
{
	OBJ *o = leia(hbr);
	void *g = graafika(hdc);
	if (!g) return 0;
	if (o && o->tyyp == PINTSEL && o->stiil != BS_HOLLOW)
		taida(g, o->varv, r->left, r->top, r->right - r->left, r->bottom - r->top);
	GdipDeleteGraphics(g);
	return 1;
}

/* The string with the selected font and text colour, (x, y) its top-left. Each character stands
 * at the whole-pixel width that ELEMENT.cs measures, so a run lines up with its elements. */
int TextOutW(HDC hdc, int x, int y, const uint16_t *str, int n)
{
	static void *s_formaat = NULL, *s_vaikeFont = NULL;
	void *g = graafika(hdc), *font = s_dc.kiri, *b = NULL;
	if (!g) return 0;
	if (!s_formaat) {
		void *tyyp = NULL;
		GdipStringFormatGetGenericTypographic(&tyyp);
		GdipCloneStringFormat(tyyp, &s_formaat);
		GdipSetStringFormatFlags(s_formaat, MOOTMISE_LIPUD);
	}
	if (font == &s_vaikeKiri) {
		if (!s_vaikeFont) {
			void *pere = NULL;
			GdipGetGenericFontFamilySansSerif(&pere);
			GdipCreateFont(pere, 13, 0, UNIT_PIXEL, &s_vaikeFont);
		}
		font = s_vaikeFont;
	}
	GdipCreateSolidFill(argb(s_dc.tekstivarv), &b);
	for (int i = 0; i < n; i++) {
		GpRectF koht = { (float)x, (float)y, 0, 0 }, moot = { 0, 0, 0, 0 };
		GdipMeasureString(g, str + i, 1, font, &koht, s_formaat, &moot, NULL, NULL);
		int laius = (int)rint(moot.Width);
		if (s_dc.taustareziim != TRANSPARENT)
			taida(g, 0xFFFFFF, x, y, laius, (int)ceil(moot.Height));
		GdipDrawString(g, str + i, 1, font, &koht, s_formaat, b);
		x += laius;
	}
	GdipDeleteBrush(b);
	GdipDeleteGraphics(g);
	return 1;
}

/* Outlines with the selected pen and fills with the selected brush unless it is hollow; like GDI,
 * the right and bottom edges are left out. */
int Rectangle(HDC hdc, int left, int top, int right, int bottom)
{
	void *g = graafika(hdc);
	if (!g) return 0;
	if (s_dc.pintsel->stiil != BS_HOLLOW)
		taida(g, s_dc.pintsel->varv, left, top, right - left, bottom - top);
	if (s_dc.pliiats->stiil != PS_NULL) {
		void *p = pliiats();
		GdipDrawRectangleI(g, p, left, top, right - left - 1, bottom - top - 1);
		GdipDeletePen(p);
	}
	GdipDeleteGraphics(g);
	return 1;
}

int MoveToEx(HDC hdc, int x, int y, POINT *vana)
{
	dc(hdc);
	if (vana) *vana = s_dc.koht;
	s_dc.koht.x = x;
	s_dc.koht.y = y;
	return 1;
}

int LineTo(HDC hdc, int x, int y)
{
	void *g = graafika(hdc);
	if (!g) return 0;
	if (s_dc.pliiats->stiil != PS_NULL) {
		void *p = pliiats();
		GdipDrawLineI(g, p, s_dc.koht.x, s_dc.koht.y, x, y);
		GdipDeletePen(p);
	}
	s_dc.koht.x = x;
	s_dc.koht.y = y;
	GdipDeleteGraphics(g);
	return 1;
}
