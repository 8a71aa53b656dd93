/* Stand-in for the data server reached through COM (ole32's CoCreateInstance) and for kernel32's
   SetProcessShutdownParameters. One server object per process; its mode is set by SetServerMode. */
#include <string.h>

typedef struct { unsigned int d1; unsigned short d2, d3; unsigned char d4[8]; } GUID;
typedef struct Server Server;
typedef struct {
    int (*QueryInterface)(Server *self, const GUID *iid, void **out);
    unsigned int (*AddRef)(Server *self);
    unsigned int (*Release)(Server *self);
    int (*get_Mode)(Server *self, int *mode);
} ServerVtbl;
struct Server { const ServerVtbl *vtbl; unsigned int refs; };

#define S_OK 0
#define E_NOINTERFACE ((int)0x80004002)
#define E_POINTER ((int)0x80004003)
#define CLASS_E_NOAGGREGATION ((int)0x80040110)
#define REGDB_E_CLASSNOTREG ((int)0x80040154)

static const GUID CLSID_Server = {0x3D7D357C, 0x6B84, 0x434F, {0xAC, 0x22, 0x97, 0x9B, 0xE4, 0xEF, 0x8F, 0x40}};
static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_ItsServer = {0xB7C3E1A2, 0x5D4F, 0x4E8B, {0x9A, 0x61, 0x2C, 0x7D, 0x0F, 0x3E, 0x8A, 0x15}};

static int server_mode;

static unsigned int AddRef(Server *self) { return ++self->refs; }
static unsigned int Release(Server *self) { return self->refs ? --self->refs : 0; }

static int QueryInterface(Server *self, const GUID *iid, void **out)
{
    if (!out) return E_POINTER;
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, &IID_ItsServer, sizeof(GUID))) {
        *out = 0;
        return E_NOINTERFACE;
    }
    *out = self;
    AddRef(self);
    return S_OK;
}

static int get_Mode(Server *self, int *mode)
{
    if (!mode) return E_POINTER;
    *mode = server_mode;
    return S_OK;
}

static const ServerVtbl vtbl = { QueryInterface, AddRef, Release, get_Mode };
static Server server = { &vtbl, 0 };

int CoCreateInstance(const GUID *clsid, void *outer, unsigned int context, const GUID *iid, void **out)
{
    (void)context;
    if (!out) return E_POINTER;
    *out = 0;
    if (outer) return CLASS_E_NOAGGREGATION;
    if (memcmp(clsid, &CLSID_Server, sizeof(GUID))) return REGDB_E_CLASSNOTREG;
    return QueryInterface(&server, iid, out);
}

/* The data server's side of a mode switch: what get_Mode reports from now on. */
void SetServerMode(int mode) { server_mode = mode; }

/* There is no session shutdown order to take part in here; the call succeeds. */
int SetProcessShutdownParameters(unsigned int level, unsigned int flags)
{
    (void)level; (void)flags;
    return 1;
}
