/* Stand-in for the parts of Windows' ole32.dll and oleaut32.dll that Mono and the program call. Built
   twice, as libole32.so and liboleaut32.so: CoCreateInstance and OleCreatePropertyFrame hand on to
   managed handlers that the DirectShowLib stand-in registers, and WrapUnknown gives a managed object's
   COM pointer an identity of its own, so that Mono makes a real runtime-callable wrapper of it. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t a; uint16_t b, c; uint8_t d[8]; } GUID;
typedef struct Unknown { const struct UnknownVtbl *vtbl; } Unknown;
struct UnknownVtbl {
    HRESULT (*QueryInterface)(Unknown *self, const GUID *iid, void **ppv);
    uint32_t (*AddRef)(Unknown *self);
    uint32_t (*Release)(Unknown *self);
};
typedef struct { const struct UnknownVtbl *vtbl; int refs; Unknown *inner; } Wrapper;

static const GUID IID_IUnknown = { 0, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static HRESULT (*activator)(const GUID *clsid, const GUID *iid, void **ppv);
static HRESULT (*frameHandler)(void *owner, const uint16_t *caption, uint32_t objectCount, Unknown **objects,
                               uint32_t pageCount, const GUID *pages);

static uint32_t WrapperAddRef(Unknown *self) { return ++((Wrapper *)self)->refs; }

static uint32_t WrapperRelease(Unknown *self)
{
    Wrapper *w = (Wrapper *)self;
    int refs = --w->refs;
    /* The wrapper's memory is kept: Mono finds wrappers by address, and a new wrapper at an old one's
       address could meet a stale entry. */
    if (refs == 0) w->inner->vtbl->Release(w->inner);
    return refs;
}

static HRESULT WrapperQueryInterface(Unknown *self, const GUID *iid, void **ppv)
{
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) == 0) { WrapperAddRef(self); *ppv = self; return 0; }
    Unknown *inner = ((Wrapper *)self)->inner;
    return inner->vtbl->QueryInterface(inner, iid, ppv);
}

static const struct UnknownVtbl wrapperVtbl = { WrapperQueryInterface, WrapperAddRef, WrapperRelease };

/* Takes over the caller's reference to inner. */
Unknown *WrapUnknown(Unknown *inner)
{
    Wrapper *w = malloc(sizeof(Wrapper));
    w->vtbl = &wrapperVtbl; w->refs = 1; w->inner = inner;
    return (Unknown *)w;
}

void SetActivator(void *handler) { activator = handler; }

void SetPropertyFrameHandler(void *handler) { frameHandler = handler; }

HRESULT CoCreateInstance(const GUID *clsid, Unknown *outer, uint32_t context, const GUID *iid, void **ppv)
{
    *ppv = 0;
    return activator ? activator(clsid, iid, ppv) : (HRESULT)0x80040154; /* REGDB_E_CLASSNOTREG */
}

HRESULT OleCreatePropertyFrame(void *owner, uint32_t x, uint32_t y, const uint16_t *caption, uint32_t objectCount,
                               Unknown **objects, uint32_t pageCount, const GUID *pages, uint32_t lcid,
                               uint32_t reserved1, void *reserved2)
{
    return frameHandler ? frameHandler(owner, caption, objectCount, objects, pageCount, pages) : (HRESULT)0x80004001;
}
