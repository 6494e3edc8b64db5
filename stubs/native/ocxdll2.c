/* 北京国税报税客户端的自动化库 OcxDll2.dll 的替身 (GssbTool 经 Invoker2 调用的入口).
   客户端目录 (login 的 taxSoftDir) 下 client.txt 存一证通 (yzt|名称|纳税人识别号|密码) 和报表树的表单 (form|名称);
   保存的报表追加到该目录的 saved.txt, 每行: 征期\t报表\t单元格\t值. 提示框弹出时客户端不响应操作, 直到它被关闭. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define MAXF 64
#define MAXV 512

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static char dir[1024], zq[16], forms[MAXF][256], cells[MAXV][32], vals[MAXV][256];
static const char *volatile prompt;
static volatile long closed;
static int nforms, sel, cur, edited, nvals;

static long ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

static FILE *file(const char *name, const char *mode)
{
    char p[1100];
    snprintf(p, sizeof p, "%s/%s", dir, name);
    return fopen(p, mode);
}

/* 等提示框关闭, 关闭后客户端刷新片刻 */
static void busy(void)
{
    for (int i = 0; i < 3000 && (prompt || ms() - closed < 300); i++)
        usleep(10000);
    prompt = NULL;
}

static int saved(const char *form)
{
    char line[2048], key[300];
    int n = snprintf(key, sizeof key, "%s\t%s\t", zq, form), r = 0;
    FILE *f = file("saved.txt", "r");
    while (f && !r && fgets(line, sizeof line, f))
        r = !strncmp(line, key, n);
    if (f)
        fclose(f);
    return r;
}

static int closeIf(const char *title, const char *text, int search)
{
    pthread_mutex_lock(&mu);
    int r = prompt && !strcmp(title, "提示") && (search ? strstr(prompt, text) != NULL : !strcmp(prompt, text));
    if (r) {
        prompt = NULL;
        closed = ms();
    }
    pthread_mutex_unlock(&mu);
    return r;
}

/* retCode: 0 成功, -1 没有该纳税人识别号的证书, 2 名称或密码不符, 3 目录中没有客户端 */
int login(const char *company, const char *taxcode, const char *pwd, const char *softdir, int *ret)
{
    char line[1024], *k, *a, *b, *c, *s;
    snprintf(dir, sizeof dir, "%s", softdir ? softdir : "");
    FILE *f = file("MAIN.exe", "r");
    *ret = f ? -1 : 3;
    if (f)
        fclose(f);
    f = f ? file("client.txt", "r") : NULL;
    nforms = 0;
    while (f && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        k = strtok_r(line, "|", &s), a = strtok_r(NULL, "|", &s), b = strtok_r(NULL, "|", &s), c = strtok_r(NULL, "|", &s);
        if (k && a && !strcmp(k, "form") && nforms < MAXF)
            snprintf(forms[nforms++], 256, "%s", a);
        else if (k && c && !strcmp(k, "yzt") && !strcmp(b, taxcode))
            *ret = strcmp(a, company) || strcmp(c, pwd) ? 2 : 0;
    }
    if (f)
        fclose(f);
    if (*ret)
        nforms = 0;
    return !*ret;
}

/* 节点 "级次|名称|序号" 以 "&&&" 相连: 征期年度上一年的年度申报, 其下为 client.txt 的表单 */
void getTreeNodes(const char *curZQ, char *buf, int size, int *code)
{
    int n = nforms ? snprintf(buf, size, "1|%d年度企业所得税年度纳税申报|0", atoi(curZQ) / 100 - 1) : 0;
    for (int i = 0; i < nforms && n < size; i++)
        n += snprintf(buf + n, size - n, "&&&0|%s|%d", forms[i], i + 1);
    if (!nforms)
        *buf = 0;
    *code = 0;
}

void treeCtrl(const char *curZQ, int index, int ifOpen)
{
    busy();
    pthread_mutex_lock(&mu);
    snprintf(zq, sizeof zq, "%s", curZQ);
    sel = index;
    if (ifOpen)
        cur = index, nvals = edited = 0;
    pthread_mutex_unlock(&mu);
}

int getVeiwInfo(char *buf, int size, int *code)
{
    pthread_mutex_lock(&mu);
    snprintf(buf, size, "%s", sel < 1 || sel > nforms ? "" : sel == cur && edited ? "填写中" : saved(forms[sel - 1]) ? "填写完毕" : "未填写");
    *code = 0;
    pthread_mutex_unlock(&mu);
    return 1;
}

void changeElmValue(const char *coord, const char *value)
{
    int i;
    busy();
    pthread_mutex_lock(&mu);
    for (i = 0; i < nvals && strcmp(cells[i], coord); i++)
        ;
    if (cur > 0 && i < MAXV) {
        snprintf(cells[i], 32, "%s", coord);
        snprintf(vals[i], 256, "%s", value);
        nvals += i == nvals;
        edited = 1;
    }
    pthread_mutex_unlock(&mu);
}

/* 1 保存打开的报表; 其余按钮不改变数据 */
void btnOpt(int index, int async)
{
    FILE *f;
    busy();
    pthread_mutex_lock(&mu);
    if (index == 1 && cur > 0 && (f = file("saved.txt", "a"))) {
        for (int i = 0; i < nvals || i == 0; i++)
            fprintf(f, "%s\t%s\t%s\t%s\n", zq, forms[cur - 1], i < nvals ? cells[i] : "", i < nvals ? vals[i] : "");
        fclose(f);
        edited = 0;
        prompt = "保存成功!";
    }
    pthread_mutex_unlock(&mu);
}

int closeIfWindowExists(const char *title, const char *text, int btn) { return closeIf(title, text, 0); }
int closeIfWindowExistsBySearch(const char *title, const char *text, int btn) { return closeIf(title, text, 1); }
void btnOptOnUp(int index, int async) {}
void checkDlgAndClose(void) {}
int initDll(void) { return 1; }
int activeWin(void) { return 1; }
int closeAlert(void) { return 1; }
int clickBtn(const char *id, int cnt) { return 1; }
int inputPwd(const char *pwd) { return 0; }
int downloadZQ(int ifClose) { return 0; }
