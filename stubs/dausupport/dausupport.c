/*
 * Stand-in for the maker's native engine dausupport.dll (meshes, tessellation, booleans,
 * expression evaluator), which is not rebuilt. It exports only what LanraTo.Q calls:
 *  - drCalcola: the number that the text spells (no expressions);
 *  - drCreaSagoma / drAddPuntiSagoma / drGetNPuntiSagoma / drGetPuntiSagoma: shapes kept in
 *    memory, path 0 the outline and the others holes;
 *  - drBOOLCheck: whether the boolean library file exists; drBOOLGetMeshInfo: an empty mesh.
 * Built by the README's build command as libdausupport.so, the name Mono loads for it.
 */
#define _GNU_SOURCE
#include <locale.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct { int n; float *xy; } path;
typedef struct { int npaths; path *paths; } shape;

static shape *shapes;
static int nshapes;

/* numbers come with '.' decimals whatever locale the process runs in */
double drCalcola(const char *text)
{
	static locale_t c;
	if (!c) c = newlocale(LC_ALL_MASK, "C", (locale_t)0);
	return strtod_l(text, NULL, c);
}

int drCreaSagoma(void)
{
	shapes = realloc(shapes, (nshapes + 1) * sizeof(shape));
	shapes[nshapes].npaths = 0;
	shapes[nshapes].paths = NULL;
	return nshapes++;
}

int drAddPuntiSagoma(int id, int posneg, int np, const float *x, const float *y)
{
	if (id < 0 || id >= nshapes) return 0;
	shape *s = &shapes[id];
	s->paths = realloc(s->paths, (s->npaths + 1) * sizeof(path));
	path *p = &s->paths[s->npaths++];
	p->n = np;
	p->xy = malloc(2 * sizeof(float) * (np > 0 ? np : 1));
	for (int j = 0; j < np; j++) {
		p->xy[2 * j] = x[j];
		p->xy[2 * j + 1] = y[j];
	}
	return 1;
}

/* mode -1: the number of paths; otherwise the number of points of path mode */
int drGetNPuntiSagoma(int id, int mode)
{
	if (id < 0 || id >= nshapes) return 0;
	if (mode < 0) return shapes[id].npaths;
	return mode < shapes[id].npaths ? shapes[id].paths[mode].n : 0;
}

int drGetPuntiSagoma(int id, int idperc, float *pt)
{
	if (id < 0 || id >= nshapes || idperc < 0 || idperc >= shapes[id].npaths) return 0;
	path *p = &shapes[id].paths[idperc];
	memcpy(pt, p->xy, 2 * sizeof(float) * p->n);
	return p->n;
}

int drBOOLCheck(const char *fname)
{
	return access(fname, F_OK) == 0;
}

int drBOOLGetMeshInfo(int id, int *npt, int *nf)
{
	*npt = 0;
	*nf = 0;
	return 0;
}
