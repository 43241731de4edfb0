// The native memory checker behind memCheckCs.cs (libOpenCV_cpp.so): it counts the blocks that
// OpenCV itself allocates and frees. OpenCV's libraries allocate through cv::fastMalloc and
// cv::fastFree, called through each library's PLT; while tracking, the GOT slots of those calls in
// the loaded libopencv_* libraries point at counting versions that hand on to the real ones. This
// library is linked against libopencv_core and libopencv_imgproc, so they are loaded with it.
#include <dlfcn.h>
#include <link.h>
#include <sys/mman.h>
#include <unistd.h>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <map>
#include <mutex>
#include <string>

namespace
{
    const char* fastMallocName = "_ZN2cv10fastMallocEm";
    const char* fastFreeName = "_ZN2cv8fastFreeEPv";

    void* (*realMalloc)(size_t) = 0;
    void (*realFree)(void*) = 0;

    // Finalizers free on another thread, so the marks and the log are guarded.
    std::mutex guard;
    bool tracking = false;
    std::map<void*, size_t> marks;
    std::string log;

    void logLine(const char* what, void* p, size_t size)
    {
        char line[80];
        std::snprintf(line, sizeof line, "%s %p (%lu bytes)\n", what, p, (unsigned long)size);
        log += line;
    }

    void* countingMalloc(size_t size)
    {
        void* p = realMalloc(size);
        std::lock_guard<std::mutex> lock(guard);
        if (tracking)
        {
            marks[p] = size;
            logLine("allocated", p, size);
        }
        return p;
    }

    void countingFree(void* p)
    {
        if (p != 0)
        {
            std::lock_guard<std::mutex> lock(guard);
            std::map<void*, size_t>::iterator mark = marks.find(p);
            if (mark != marks.end())
            {
                logLine("freed", p, mark->second);
                marks.erase(mark);
            }
            else if (tracking)
                logLine("freed, never marked:", p, 0);
        }
        realFree(p);
    }

    // Points the GOT slots of one library's calls of fastMalloc and fastFree at the counting versions.
    int hookLibrary(struct dl_phdr_info* info, size_t, void*)
    {
        if (info->dlpi_name == 0 || std::strstr(info->dlpi_name, "libopencv_") == 0)
            return 0;
        ElfW(Addr) base = info->dlpi_addr;
        ElfW(Dyn)* dyn = 0;
        for (int i = 0; i < info->dlpi_phnum; i++)
            if (info->dlpi_phdr[i].p_type == PT_DYNAMIC)
                dyn = (ElfW(Dyn)*)(base + info->dlpi_phdr[i].p_vaddr);
        if (dyn == 0)
            return 0;
        ElfW(Sym)* symbols = 0;
        const char* names = 0;
        ElfW(Rela)* relocations = 0;
        size_t relocationBytes = 0;
        for (; dyn->d_tag != DT_NULL; dyn++)
        {
            // The loader has usually made these addresses absolute already.
            ElfW(Addr) address = dyn->d_un.d_ptr < base ? base + dyn->d_un.d_ptr : dyn->d_un.d_ptr;
            if (dyn->d_tag == DT_SYMTAB) symbols = (ElfW(Sym)*)address;
            else if (dyn->d_tag == DT_STRTAB) names = (const char*)address;
            else if (dyn->d_tag == DT_JMPREL) relocations = (ElfW(Rela)*)address;
            else if (dyn->d_tag == DT_PLTRELSZ) relocationBytes = dyn->d_un.d_val;
        }
        if (symbols == 0 || names == 0 || relocations == 0)
            return 0;
        if (realMalloc == 0)
        {
            void* library = dlopen(info->dlpi_name, RTLD_LAZY | RTLD_NOLOAD);
            if (library == 0)
                return 0;
            realMalloc = (void* (*)(size_t))dlsym(library, fastMallocName);
            realFree = (void (*)(void*))dlsym(library, fastFreeName);
            dlclose(library);
        }
        long page = sysconf(_SC_PAGESIZE);
        for (size_t i = 0; i < relocationBytes / sizeof(ElfW(Rela)); i++)
        {
            const char* name = names + symbols[ELF64_R_SYM(relocations[i].r_info)].st_name;
            void* counting = 0;
            if (std::strcmp(name, fastMallocName) == 0) counting = (void*)countingMalloc;
            else if (std::strcmp(name, fastFreeName) == 0) counting = (void*)countingFree;
            if (counting == 0 || realMalloc == 0 || realFree == 0)
                continue;
            void** slot = (void**)(base + relocations[i].r_offset);
            // The slots are read-only once the loader has relocated them.
            mprotect((void*)((ElfW(Addr))slot & ~(ElfW(Addr))(page - 1)), page, PROT_READ | PROT_WRITE);
            *slot = counting;
        }
        return 0;
    }
}

// Returns the number of marked blocks not yet freed.
extern "C" long long allocated()
{
    std::lock_guard<std::mutex> lock(guard);
    return (long long)marks.size();
}

// Returns the marked blocks with their sizes, as a string the caller frees.
extern "C" char* print_pointers()
{
    std::lock_guard<std::mutex> lock(guard);
    std::string list;
    for (std::map<void*, size_t>::iterator mark = marks.begin(); mark != marks.end(); ++mark)
    {
        char line[64];
        std::snprintf(line, sizeof line, "%p (%lu bytes)\n", mark->first, (unsigned long)mark->second);
        list += line;
    }
    return strdup(list.c_str());
}

// Returns each allocation and free of the phase, as a string the caller frees.
extern "C" char* print_log()
{
    std::lock_guard<std::mutex> lock(guard);
    return strdup(log.c_str());
}

// On: starts a new phase, clearing the marks and the log, and marks each allocation.
// Off: stops marking; frees still unmark.
extern "C" void turn_on(int on)
{
    // Libraries loaded since the last phase are hooked too; hooking a slot again changes nothing.
    if (on)
        dl_iterate_phdr(hookLibrary, 0);
    std::lock_guard<std::mutex> lock(guard);
    if (on)
    {
        marks.clear();
        log.clear();
    }
    tracking = on != 0;
}
