/*
 * NdcReader: the native reader of the record files, which the data filter (DataFilter:
 * FilterNdaData, FilterData) and the backup download (DownloadTaskItem: NdcToNda) P/Invoke as
 * "NdcReader.dll". The build compiles it with gcc into libNdcReader.so beside the program.
 * The files are those of Common/Nda/NdaFile.cs and Common/Ndc/NdcFile.cs (little-endian, packed):
 *   .ndc: NdcHead (64 bytes) then fixed-size records (NdaData29, or NdaLog9 in a log file);
 *   .nda: NdaHead (64 bytes) then chunks: int tag, int length (-1: runs to the end), payload.
 * Paths arrive as UTF-16 (Marshal.StringToHGlobalUni); backslashes are read as '/'.
 *
 * Filter rules (FilterCnd), applied to the main records step by step (a step is a run of
 * records with one nStepIndex):
 *   - btIsDelRest: the records of rest steps (no record carries current) are removed;
 *   - btIsDelErrVolt: an error point is removed: on a charge step (first current > 0) a record
 *     whose voltage is below that of the last good record, on a discharge step one above it;
 *   - btIsFilterByRecord: of the remaining records of a step the 1st, (1+N)th, (1+2N)th, ... and
 *     the last are kept (N = dwFilterDataCount, 0 and 1 keep all); btIsDel0Record then also
 *     removes the records at step time 0;
 *   - otherwise by time sections of the step time: up to nS1Time (s) a record is kept when its
 *     voltage differs by dS1Volt (mV) or more from the last kept one, up to nS2Time1 (s) when
 *     nS2TIme2 (s) or more have passed since the last kept one, after that when its voltage
 *     differs by dS3Volt (mV) or more; the first and last remaining records of a step are kept.
 * Kept records are numbered again from the first sequence id given, and their steps from the
 * step index given. Aux and DBC records follow the main record of their sequence id; log and
 * free-data records are all kept and moved to the first kept record at or after theirs.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#pragma pack(push, 1)
typedef struct
{
    uint32_t nSeq;
    uint32_t nCycleID;
    uint32_t nStepIndex;
    uint8_t btStepID;
    uint8_t btStepType;
    uint8_t btStepChgCount;
    uint8_t btAuxChlID;
    uint8_t btFlag;
    uint8_t btPlaceholder;
    uint16_t wATimeYear;
    uint8_t btATimeMon;
    uint8_t btATimeDay;
    uint8_t btATimeHour;
    uint8_t btATimeMin;
    uint8_t btATimeSec;
    uint64_t dwTime;
    uint64_t dwTotalTime;
    int32_t iVol;
    int32_t iCur;
    int64_t nCCap;
    int64_t nDCCap;
    int64_t nCEng;
    int64_t nDCEng;
    int16_t iTemp;
    uint32_t nIR;
    uint32_t dwCurStepRange;
    int64_t nAuxKey;
    double dAuxValue;
    uint32_t dwCRC32;
} NdaData29;

typedef struct
{
    uint32_t nSeq;
    uint32_t nLogCode;
    uint32_t nRealID;
    uint32_t nLogIndex;
    int64_t nTime;
    float fValue[5];
    int32_t iVol;
    int32_t iCur;
    int64_t nCap[4];
    uint8_t btWorkType;
    uint8_t btDevType;
} NdaLog9;

typedef struct
{
    uint32_t magic;
    int32_t ndcVer;
    int32_t kind;
    uint32_t recordSize;
    uint32_t count;
    int64_t auxKey;
    int32_t timeZoneMin;
    uint8_t reserved[32];
} NdcHead;

typedef struct
{
    uint32_t magic;
    int32_t version;
    int32_t ndcVer;
    uint32_t setCapG;
    uint32_t auxVoltRange;
    uint32_t auxTempRange;
    uint32_t recordSize;
    uint8_t reserved[36];
} NdaHead;

typedef struct
{
    uint8_t btAuxChannelID;
    uint32_t nPos;
} NdaAuxDataPos;

typedef struct
{
    uint64_t nS1Time;
    double dS1Volt;
    uint64_t nS2Time1;
    uint64_t nS2TIme2;
    double dS3Volt;
    uint8_t btIsDelErrVolt;
    uint8_t btIsDelRest;
    uint8_t btDataFlag;
    uint8_t btIsFilterByRecord;
    uint32_t dwFilterDataCount;
    uint8_t btIsDel0Record;
} FilterCnd;
#pragma pack(pop)

_Static_assert(sizeof(NdaData29) == 111, "NdaData29 as in NdaFile.cs");
_Static_assert(sizeof(NdaLog9) == 86, "NdaLog9 as in NdaFile.cs");
_Static_assert(sizeof(NdcHead) == 64 && sizeof(NdaHead) == 64, "heads as in NdcFile.cs / NdaFile.cs");
_Static_assert(sizeof(FilterCnd) == 49, "FilterCnd as in DataFilter.cs");

#define NDC_MAGIC 0x3143444Eu
#define NDA_MAGIC 0x3141444Eu
#define KIND_LOG 2
#define KIND_FREE 3
#define FLAG_FREE 0x76
#define TAG_MAIN 4
#define TAG_AUX 5
#define TAG_AUXPOS 6
#define TAG_LOG 7

#define ERR_OPEN 1
#define ERR_FORMAT 2
#define ERR_WRITE 3

/* A UTF-16 path as UTF-8, with '\' read as '/'; free the result. */
static char *PathOf(const uint16_t *w)
{
    size_t n = 0, i = 0, o = 0;
    char *s;
    while (w[n])
        n++;
    s = malloc(n * 3 + 1);
    for (i = 0; i < n; i++)
    {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        }
        if (c == '\\')
            c = '/';
        if (c < 0x80)
            s[o++] = (char)c;
        else if (c < 0x800)
        {
            s[o++] = (char)(0xC0 | (c >> 6));
            s[o++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            s[o++] = (char)(0xE0 | (c >> 12));
            s[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            s[o++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            s[o++] = (char)(0xF0 | (c >> 18));
            s[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
            s[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            s[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    s[o] = 0;
    return s;
}

/* The whole file in memory; NULL when it cannot be read. */
static uint8_t *ReadAll(const uint16_t *wpath, long *len)
{
    char *path = PathOf(wpath);
    FILE *f = fopen(path, "rb");
    uint8_t *buf = NULL;
    free(path);
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(*len > 0 ? *len : 1);
    if (fread(buf, 1, *len, f) != (size_t)*len)
    {
        free(buf);
        buf = NULL;
    }
    fclose(f);
    return buf;
}

static int IsRest(const NdaData29 *rec, size_t b, size_t e)
{
    size_t i;
    for (i = b; i < e; i++)
        if (rec[i].iCur != 0)
            return 0;
    return 1;
}

/* +1 charge, -1 discharge, 0 rest: the sign of the step's first current. */
static int Direction(const NdaData29 *rec, size_t b, size_t e)
{
    size_t i;
    for (i = b; i < e; i++)
        if (rec[i].iCur != 0)
            return rec[i].iCur > 0 ? 1 : -1;
    return 0;
}

/* Whether record r is kept after the last kept record of its step (time sections). */
static int KeepBySection(const FilterCnd *cnd, const NdaData29 *r, const NdaData29 *last)
{
    uint64_t t = r->dwTime;
    double dv = (r->iVol > last->iVol ? r->iVol - last->iVol : last->iVol - r->iVol) / 10.0;
    if (t <= cnd->nS1Time * 1000)
        return dv >= cnd->dS1Volt;
    if (t <= cnd->nS2Time1 * 1000)
        return r->dwTime - last->dwTime >= cnd->nS2TIme2 * 1000;
    return dv >= cnd->dS3Volt;
}

/* Marks in keep[] the main records that pass the filter. */
static void Select(const NdaData29 *rec, size_t n, const FilterCnd *cnd, uint8_t *keep)
{
    size_t b = 0, e, i;
    while (b < n)
    {
        int dir, rest, good = -1, kept = -1, lastLeft = -1;
        uint32_t k = 0, every = cnd->dwFilterDataCount > 1 ? cnd->dwFilterDataCount : 1;
        for (e = b; e < n && rec[e].nStepIndex == rec[b].nStepIndex; e++)
            ;
        dir = Direction(rec, b, e);
        rest = cnd->btIsDelRest && IsRest(rec, b, e);
        for (i = b; i < e; i++)
        {
            keep[i] = 0;
            if (rest)
                continue;
            if (cnd->btIsDelErrVolt && good >= 0
                && ((dir > 0 && rec[i].iVol < rec[good].iVol) || (dir < 0 && rec[i].iVol > rec[good].iVol)))
                continue;
            good = (int)i;
            if (cnd->btIsFilterByRecord && cnd->btIsDel0Record && rec[i].dwTime == 0)
                continue;
            lastLeft = (int)i;
            if (cnd->btIsFilterByRecord)
                keep[i] = k++ % every == 0;
            else
                keep[i] = kept < 0 || KeepBySection(cnd, &rec[i], &rec[kept]);
            if (keep[i])
                kept = (int)i;
        }
        if (lastLeft >= 0)
            keep[lastLeft] = 1;
        b = e;
    }
}

/*
 * Filters the main records rec[0..n) (those with 1 <= nSeq <= maxSeq) into out[], numbered from
 * firstSeq and with steps from *stepIndex (left at the next free one); seqMap[nSeq - 1] gets the
 * new sequence id of each source record (0: removed). Returns the number kept.
 */
static size_t FilterMain(const NdaData29 *rec, size_t n, const FilterCnd *cnd, uint32_t *seqMap, uint32_t maxSeq,
    uint32_t firstSeq, uint32_t *stepIndex, NdaData29 *out)
{
    uint8_t *keep = calloc(n ? n : 1, 1);
    size_t i, m = 0, taken = 0;
    uint32_t step = 0;
    NdaData29 *in = malloc((n ? n : 1) * sizeof(NdaData29));
    uint32_t prevStep = 0;
    memset(seqMap, 0, maxSeq * sizeof(uint32_t));
    for (i = 0; i < n; i++)
        if (rec[i].nSeq >= 1 && rec[i].nSeq <= maxSeq)
            in[taken++] = rec[i];
    Select(in, taken, cnd, keep);
    for (i = 0; i < taken; i++)
    {
        if (!keep[i])
            continue;
        out[m] = in[i];
        if (m == 0 || in[i].nStepIndex != prevStep)
            step = (*stepIndex)++;
        prevStep = in[i].nStepIndex;
        out[m].nStepIndex = step;
        out[m].nSeq = firstSeq + (uint32_t)m;
        seqMap[in[i].nSeq - 1] = out[m].nSeq;
        m++;
    }
    free(keep);
    free(in);
    return m;
}

/* The new sequence id of the first kept record at or after seq (else the last kept); 0: none. */
static uint32_t NearestKept(const uint32_t *seqMap, uint32_t mapLen, uint32_t seq)
{
    uint32_t j = seq >= 1 ? seq - 1 : 0;
    for (; j < mapLen; j++)
        if (seqMap[j])
            return seqMap[j];
    for (j = mapLen; j > 0; j--)
        if (seqMap[j - 1])
            return seqMap[j - 1];
    return 0;
}

/* Aux/DBC records that follow a kept main record (follow) or all moved to the nearest kept one. */
static size_t FilterAux(NdaData29 *rec, size_t n, const uint32_t *seqMap, uint32_t mapLen, int follow)
{
    size_t i, m = 0;
    for (i = 0; i < n; i++)
    {
        uint32_t s = rec[i].nSeq;
        uint32_t to = follow ? (s >= 1 && s <= mapLen ? seqMap[s - 1] : 0) : NearestKept(seqMap, mapLen, s);
        if (to)
        {
            rec[m] = rec[i];
            rec[m++].nSeq = to;
        }
    }
    return m;
}

static size_t FilterLog(NdaLog9 *log, size_t n, const uint32_t *seqMap, uint32_t mapLen)
{
    size_t i, m = 0;
    for (i = 0; i < n; i++)
    {
        uint32_t to = NearestKept(seqMap, mapLen, log[i].nSeq);
        if (to)
        {
            log[m] = log[i];
            log[m++].nSeq = to;
        }
    }
    return m;
}

/* Appends records to an .ndc file (made with head when missing) and adds them to its count. */
static int AppendNdc(const uint16_t *wpath, const NdcHead *head, const void *data, size_t size, uint32_t count)
{
    char *path = PathOf(wpath);
    FILE *f = fopen(path, "r+b");
    NdcHead h = *head;
    int ok;
    if (f && fread(&h, sizeof h, 1, f) == 1 && h.magic == NDC_MAGIC)
    {
        h.count += count;
    }
    else
    {
        if (f)
            fclose(f);
        f = fopen(path, "w+b");
        h = *head;
        h.count = count;
    }
    free(path);
    if (!f)
        return ERR_WRITE;
    fseek(f, 0, SEEK_SET);
    ok = fwrite(&h, sizeof h, 1, f) == 1;
    fseek(f, 0, SEEK_END);
    ok = ok && (size == 0 || fwrite(data, size, 1, f) == 1);
    ok = fclose(f) == 0 && ok;
    return ok ? 0 : ERR_WRITE;
}

/*
 * Filters one .ndc file of a test into pDstPath (appended to when it exists, so the parts of a
 * moved test go into one file). A main file is filtered by pFilterCnd: its records with
 * sequence ids 1..*dwDataCount are taken, the kept ones numbered from dwFirstSeqID and their
 * steps from *dwStepIndex; pSeqID (*dwDataCount entries) gets for each source sequence id the
 * new one (0: removed). An aux or DBC file then keeps the records of kept sequence ids; a log or
 * free-data file (btDataFlag 0x76) keeps all, moved to the nearest kept record. A file that is
 * no record file is copied. *dwDataCount returns the number of records written. 0: done.
 */
int FilterData(const uint16_t *pSrcPath, const uint16_t *pDstPath, const FilterCnd *pFilterCnd, uint32_t *pSeqID,
    uint32_t dwFirstSeqID, uint32_t *dwStepIndex, uint32_t *dwDataCount)
{
    long len = 0;
    uint8_t *buf = ReadAll(pSrcPath, &len);
    NdcHead head;
    size_t n, m, size;
    uint8_t *data;
    int ret;
    if (!buf)
        return ERR_OPEN;
    memcpy(&head, buf, len >= (long)sizeof head ? sizeof head : 0);
    if (len < (long)sizeof head || head.magic != NDC_MAGIC || head.recordSize == 0)
    {
        /* an opaque block (the step file): copied as it is */
        char *path = PathOf(pDstPath);
        FILE *f = fopen(path, "wb");
        free(path);
        ret = f && fwrite(buf, 1, len, f) == (size_t)len ? 0 : ERR_WRITE;
        if (f)
            fclose(f);
        free(buf);
        *dwDataCount = 0;
        return ret;
    }
    data = buf + sizeof head;
    size = head.recordSize;
    n = (len - sizeof head) / size;
    if (head.kind == KIND_LOG || size == sizeof(NdaLog9))
    {
        m = FilterLog((NdaLog9 *)data, n, pSeqID, *dwDataCount);
    }
    else if (size != sizeof(NdaData29))
    {
        free(buf);
        return ERR_FORMAT;
    }
    else if (head.kind == KIND_FREE || pFilterCnd->btDataFlag == FLAG_FREE)
    {
        m = FilterAux((NdaData29 *)data, n, pSeqID, *dwDataCount, 0);
    }
    else if (head.kind != 0)
    {
        m = FilterAux((NdaData29 *)data, n, pSeqID, *dwDataCount, 1);
    }
    else
    {
        NdaData29 *out = malloc((n ? n : 1) * sizeof(NdaData29));
        m = FilterMain((NdaData29 *)data, n, pFilterCnd, pSeqID, *dwDataCount, dwFirstSeqID, dwStepIndex, out);
        memcpy(data, out, m * sizeof(NdaData29));
        free(out);
    }
    ret = AppendNdc(pDstPath, &head, data, m * size, (uint32_t)m);
    *dwDataCount = (uint32_t)m;
    free(buf);
    return ret;
}

/*
 * Filters an .nda file into pDstPath (made anew): its main records by pFilterCnd (numbered from
 * 1, steps from 1), its aux records and logs after them (aux positions moved with them); the
 * other chunks are copied. pCustomDf is not used. 0: done.
 */
int FilterNdaData(const uint16_t *pSrcPath, const uint16_t *pDstPath, const FilterCnd *pFilterCnd, const void *pCustomDf)
{
    long len = 0, pos, outPos;
    uint8_t *buf = ReadAll(pSrcPath, &len);
    uint32_t *seqMap = NULL, mapLen = 0, stepIndex = 1, auxStart = 0, newAuxStart = 0;
    size_t auxIndexLen = 0, mainKept = 0;
    uint32_t *auxBefore = NULL;
    char *path;
    FILE *f;
    int pass, ok = 1;
    (void)pCustomDf;
    if (!buf)
        return ERR_OPEN;
    if (len < (long)sizeof(NdaHead) || ((NdaHead *)buf)->magic != NDA_MAGIC)
    {
        free(buf);
        return ERR_FORMAT;
    }
    path = PathOf(pDstPath);
    f = fopen(path, "wb");
    free(path);
    if (!f)
    {
        free(buf);
        return ERR_WRITE;
    }
    ok = fwrite(buf, sizeof(NdaHead), 1, f) == 1;
    outPos = sizeof(NdaHead);
    /* pass 0 filters the main records (the map the others follow), pass 1 writes every chunk */
    for (pass = 0; pass < 2 && ok; pass++)
    {
        for (pos = sizeof(NdaHead); pos + 8 <= len;)
        {
            int32_t tag = *(int32_t *)(buf + pos), clen = *(int32_t *)(buf + pos + 4);
            long start = pos + 8, n, m, i;
            uint8_t *p = buf + start;
            if (clen < 0 || start + clen > len)
                clen = (int32_t)(len - start);
            pos = start + clen;
            if (pass == 0)
            {
                if (tag == TAG_MAIN)
                {
                    n = clen / (long)sizeof(NdaData29);
                    for (i = 0; i < n; i++)
                        if (((NdaData29 *)p)[i].nSeq > mapLen)
                            mapLen = ((NdaData29 *)p)[i].nSeq;
                    seqMap = realloc(seqMap, (mapLen ? mapLen : 1) * sizeof(uint32_t));
                    mainKept = FilterMain((NdaData29 *)p, n, pFilterCnd, seqMap, mapLen, 1, &stepIndex, (NdaData29 *)p);
                }
                continue;
            }
            if (tag == TAG_AUX)
            {
                n = clen / (long)sizeof(NdaData29);
                auxStart = (uint32_t)start;
                auxIndexLen = n;
                auxBefore = calloc(n + 1, sizeof(uint32_t));
                for (i = 0, m = 0; i < n; i++)
                {
                    uint32_t s = ((NdaData29 *)p)[i].nSeq;
                    auxBefore[i] = (uint32_t)m;
                    if (s >= 1 && s <= mapLen && seqMap[s - 1])
                    {
                        ((NdaData29 *)p)[m] = ((NdaData29 *)p)[i];
                        ((NdaData29 *)p)[m++].nSeq = seqMap[s - 1];
                    }
                }
                auxBefore[n] = (uint32_t)m;
                clen = (int32_t)(m * sizeof(NdaData29));
                newAuxStart = (uint32_t)(outPos + 8);
            }
            else if (tag == TAG_AUXPOS)
            {
                for (i = 0; i < clen / (long)sizeof(NdaAuxDataPos); i++)
                {
                    NdaAuxDataPos *ap = (NdaAuxDataPos *)p + i;
                    size_t k = (ap->nPos - auxStart) / sizeof(NdaData29);
                    if (auxBefore && ap->nPos >= auxStart && k <= auxIndexLen)
                        ap->nPos = newAuxStart + auxBefore[k] * (uint32_t)sizeof(NdaData29);
                }
            }
            else if (tag == TAG_LOG)
            {
                clen = (int32_t)(FilterLog((NdaLog9 *)p, clen / sizeof(NdaLog9), seqMap, mapLen) * sizeof(NdaLog9));
            }
            else if (tag == TAG_MAIN)
            {
                clen = (int32_t)(mainKept * sizeof(NdaData29));
            }
            ok = ok && fwrite(&tag, 4, 1, f) == 1 && fwrite(&clen, 4, 1, f) == 1 && (clen == 0 || fwrite(p, clen, 1, f) == 1);
            outPos += 8 + clen;
        }
    }
    ok = fclose(f) == 0 && ok;
    free(auxBefore);
    free(seqMap);
    free(buf);
    return ok ? 0 : ERR_WRITE;
}

/*
 * Reads up to dwMaxDataCount records of an .ndc file, from the dwFirstSeqID-th (1-based), into
 * pDataBuf as .nda records: the sequence ids raised by dwSeqAdd, the channel set to btAuxID (the
 * aux key cleared, so an .nda keys the channel by its id) and no CRC. Returns the number read
 * (0 past the end, for a log file or a file that cannot be read).
 */
int NdcToNda(const uint16_t *pSrcPath, uint32_t dwFirstSeqID, NdaData29 *pDataBuf, uint32_t dwMaxDataCount,
    uint32_t dwSeqAdd, uint8_t btAuxID)
{
    long len = 0;
    uint8_t *buf = ReadAll(pSrcPath, &len);
    NdcHead head;
    long n, i, m = 0;
    if (!buf)
        return 0;
    if (len >= (long)sizeof head)
        memcpy(&head, buf, sizeof head);
    if (len < (long)sizeof head || head.magic != NDC_MAGIC || head.recordSize != sizeof(NdaData29))
    {
        free(buf);
        return 0;
    }
    n = (len - (long)sizeof head) / (long)sizeof(NdaData29);
    for (i = (long)dwFirstSeqID - 1; i >= 0 && i < n && m < (long)dwMaxDataCount; i++, m++)
    {
        memcpy(&pDataBuf[m], buf + sizeof head + i * sizeof(NdaData29), sizeof(NdaData29));
        pDataBuf[m].nSeq += dwSeqAdd;
        pDataBuf[m].btAuxChlID = btAuxID;
        pDataBuf[m].nAuxKey = 0;
        pDataBuf[m].btPlaceholder = 0;
        pDataBuf[m].dwCRC32 = 0;
    }
    free(buf);
    return (int)m;
}
