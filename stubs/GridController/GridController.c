/*
 * Stand-in for GridController.dll, the maker's native traffic grid library that TrfficDllMethods
 * (003_WelbeLioModule/src/WelbeLio/TrfficModel) calls and that can't be had. Plain C, built with gcc into a
 * shared object named GridController.dll beside the program (see README, the build target in the csproj).
 * It keeps the map (grid of deltaL cells from GridSize), each car's path and the capacity areas it is given,
 * and FindCarInGrid answers the grid cells (cell centres) of the car's body (ID 0) and of its path ahead
 * (ID = cells from the car), plus for each capacity area that these cells reach the smallest such ID.
 * Coordinates are those the C# side passes (mm / deletL); cells are the squares [k*deltaL, (k+1)*deltaL); angles
 * in radians. Every export runs under one lock (in tests several program instances share this library).
 */
#include <math.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int Min_x, Min_y, Max_x, Max_y; } GridSize;
typedef struct { int x, y; float angel; int ID, PathID, index; } TrfficPoint;
typedef struct { TrfficPoint start, end; int direction, forward, PathID, Monopoly; } TrfficLinePath;
typedef struct { int Car_length, Car_width, LF, LB, Protection_distance; } CarSize;
typedef struct { int x, y; } AreaPoint;
typedef struct { int ID, N; AreaPoint a[10]; } Area;
typedef struct { int ID, Range; } AreaRange;

#define MAXCARS 64
#define MAXAREAS 256
#define MAXRANGES 20      /* the caller's AreaRange buffer */
#define MAXCELLS 100000   /* the caller's TrfficPoint buffer */

typedef struct {
    int used, id, npath;
    TrfficLinePath *path;
} Car;

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static double cell;
static int ix0, iy0, cols, rows, *seen;  /* seen: output index + 1 of each map cell during one call */
static Car cars[MAXCARS];
static Area areas[MAXAREAS];
static int nareas;
static TrfficPoint *out;
static int nout;
static size_t slot[MAXCELLS];  /* the map cell of each answered cell, to clear seen after the call */

static Car *car(int id, int create)
{
    Car *free_slot = 0;
    for (int i = 0; i < MAXCARS; i++) {
        if (cars[i].used && cars[i].id == id) return &cars[i];
        if (!cars[i].used && !free_slot) free_slot = &cars[i];
    }
    if (!create || !free_slot) return 0;
    memset(free_slot, 0, sizeof(Car));
    free_slot->used = 1;
    free_slot->id = id;
    return free_slot;
}

static int init_map(GridSize *size, float deltaL)
{
    cell = deltaL > 0 ? deltaL : 1;
    ix0 = (int)floor(size->Min_x / cell);
    iy0 = (int)floor(size->Min_y / cell);
    cols = (int)floor(size->Max_x / cell) - ix0 + 1;
    rows = (int)floor(size->Max_y / cell) - iy0 + 1;
    free(seen);
    seen = calloc((size_t)cols * rows, sizeof(int));
    return seen != 0;
}

static int init_paths(int carID, int count, TrfficLinePath *list, float deltaL)
{
    Car *c = car(carID, 1);
    if (!c) return 0;
    free(c->path);
    c->path = malloc(sizeof(TrfficLinePath) * (count > 0 ? count : 1));
    c->npath = count > 0 ? count : 0;
    if (c->npath) memcpy(c->path, list, sizeof(TrfficLinePath) * count);
    return 1;
}

/* adds the cell holding (x, y) to the answer, keeping the smallest ID */
static void mark(double x, double y, int id)
{
    int ix = (int)floor(x / cell) - ix0, iy = (int)floor(y / cell) - iy0;
    if (ix < 0 || iy < 0 || ix >= cols || iy >= rows) return;
    int *s = &seen[(size_t)iy * cols + ix];
    if (*s) {
        if (out[*s - 1].ID > id) out[*s - 1].ID = id;
        return;
    }
    if (nout == MAXCELLS) return;
    TrfficPoint p = { (int)((ix + ix0 + 0.5) * cell), (int)((iy + iy0 + 0.5) * cell), 0, id, 0, 0 };
    slot[nout] = (size_t)iy * cols + ix;
    out[nout++] = p;
    *s = nout;
}

/* marks the rectangle (x, y) + u * (ux, uy) + v * (-uy, ux), u0 <= u <= u1, v0 <= v <= v1, in half-cell steps;
 * body: ID 0, else ID = cells from the car, s0 being the path length from the car to u = u0 */
static void sweep(double x, double y, double ux, double uy, double u0, double u1, double v0, double v1, double s0, int body)
{
    for (double u = u0;; u += cell / 2) {
        if (u > u1) u = u1;
        int id = body ? 0 : (int)((s0 + u - u0) / cell);
        for (double v = v0;; v += cell / 2) {
            if (v > v1) v = v1;
            mark(x + u * ux - v * uy, y + u * uy + v * ux, body ? 0 : id < 1 ? 1 : id);
            if (v >= v1) break;
        }
        if (u >= u1) break;
    }
}

static int inside(const Area *a, double x, double y)
{
    int in = 0;
    for (int i = 0, j = a->N - 1; i < a->N; j = i++) {
        const AreaPoint *p = &a->a[i], *q = &a->a[j];
        if ((p->y > y) != (q->y > y) && x < (double)(q->x - p->x) * (y - p->y) / (q->y - p->y) + p->x) in = !in;
    }
    return in;
}

/* Lf (extra distance ahead in turns) is not used by the stand-in. Returns the number of cells written to list, -1 without a map. */
static int find_car(int carID, TrfficPoint *pos, float deltaL, CarSize *size, float Lf,
             int *gridSize, TrfficPoint *list, int *capacityRangeSize, AreaRange *areaRange)
{
    Car *c = car(carID, 1);
    if (!seen || !c) return -1;
    out = list;
    nout = 0;
    double hx = cos(pos->angel), hy = sin(pos->angel), p = size->Protection_distance;
    double hw = size->Car_width / 2.0 + p, lf = size->LF + p, lb = size->LB + p;
    sweep(pos->x, pos->y, hx, hy, -lb, lf, -hw, hw, 0, 1);
    if (pos->ID != -1 && c->npath > 0) {
        /* the path ahead starts at the point of the path nearest to the car */
        int first = 0;
        double best = 1e300, t0 = 0, s = 0;
        for (int i = 0; i < c->npath; i++) {
            TrfficLinePath *l = &c->path[i];
            double dx = l->end.x - l->start.x, dy = l->end.y - l->start.y, len2 = dx * dx + dy * dy;
            double t = len2 > 0 ? ((pos->x - l->start.x) * dx + (pos->y - l->start.y) * dy) / len2 : 0;
            t = t < 0 ? 0 : t > 1 ? 1 : t;
            double ex = l->start.x + t * dx - pos->x, ey = l->start.y + t * dy - pos->y;
            if (ex * ex + ey * ey < best) { best = ex * ex + ey * ey; first = i; t0 = t; }
        }
        for (int i = first; i < c->npath; i++) {
            TrfficLinePath *l = &c->path[i];
            double dx = l->end.x - l->start.x, dy = l->end.y - l->start.y, len = sqrt(dx * dx + dy * dy);
            double ux = len > 0 ? dx / len : 1, uy = len > 0 ? dy / len : 0, u0 = i == first ? t0 * len : 0;
            sweep(l->start.x, l->start.y, ux, uy, u0, len, -hw, hw, s, 0);
            s += len - u0;
        }
    }
    int nranges = 0;
    for (int a = 0; a < nareas && nranges < MAXRANGES; a++) {
        int range = -1;
        for (int i = 0; i < nout; i++)
            if ((range < 0 || list[i].ID < range) && inside(&areas[a], list[i].x, list[i].y)) range = list[i].ID;
        if (range >= 0) {
            AreaRange r = { areas[a].ID, range };
            if (areaRange) areaRange[nranges] = r;
            nranges++;
        }
    }
    for (int i = 0; i < nout; i++) seen[slot[i]] = 0;
    if (gridSize) *gridSize = nout;
    if (capacityRangeSize) *capacityRangeSize = nranges;
    return nout;
}

static int init_areas(int count, Area *list)
{
    nareas = count < 0 ? 0 : count < MAXAREAS ? count : MAXAREAS;
    memcpy(areas, list, sizeof(Area) * nareas);
    return 1;
}

/* the exports, as TrfficDllMethods declares them (cdecl; C# bool = 4-byte int) */
#define LOCKED(call) { pthread_mutex_lock(&mu); int r = call; pthread_mutex_unlock(&mu); return r; }
int initMap(GridSize *size, float deltaL) LOCKED(init_map(size, deltaL))
int initPaths(int carID, int count, TrfficLinePath *list, float deltaL) LOCKED(init_paths(carID, count, list, deltaL))
int FindCarInGrid(int carID, TrfficPoint *pos, float deltaL, CarSize *size, float Lf, int *gridSize, TrfficPoint *list,
                  int *capacityRangeSize, AreaRange *areaRange)
    LOCKED(find_car(carID, pos, deltaL, size, Lf, gridSize, list, capacityRangeSize, areaRange))
int initCapacityRange(int count, Area *areas, float deltaL) LOCKED(init_areas(count, areas))
